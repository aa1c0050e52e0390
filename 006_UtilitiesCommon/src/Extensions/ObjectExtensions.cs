using System;
using System.Collections.Generic;

namespace Utilities.Common.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Null-safe equality: two nulls are equal, a null and a value are not.
        /// </summary>
        public static bool SafeEquals<T>(this T @this, T other)
        {
            if (@this is null || other is null)
                return @this is null && other is null;

            return EqualityComparer<T>.Default.Equals(@this, other);
        }

        /// <summary>
        /// Compares two byte arrays by content; two nulls are equal.
        /// </summary>
        public static bool UnsafeEquals(this byte[] @this, byte[] other)
        {
            if (ReferenceEquals(@this, other))
                return true;

            if (@this is null || other is null)
                return false;

            return @this.AsSpan().SequenceEqual(other);
        }
    }
}
