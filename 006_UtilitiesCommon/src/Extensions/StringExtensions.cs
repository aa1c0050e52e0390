/*
 * Extension helpers for strings: null and empty normalisation, ordinal equality and prefix checks,
 * format shortcuts, and mapping a StringComparison value to a matching comparer. The public
 * equality and prefix methods pass their work to two private helpers, each called with a fixed
 * comparison mode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// ReSharper disable ForCanBeConvertedToForeach

namespace Utilities.Common.Extensions
{
    public static class StringExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string OrEmpty(this string @this)
        {
            return @this ?? string.Empty;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string OrNullIfEmpty(this string @this)
        {
            // Both empty and null become null, so callers can apply ?? to the result.
            return string.IsNullOrEmpty(@this) ? null : @this;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string OrNullIfWhiteSpace(this string @this)
        {
            // Whitespace-only strings such as "  " also map to null.
            return string.IsNullOrWhiteSpace(@this) ? null : @this;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrEmpty(this string @this)
        {
            return string.IsNullOrEmpty(@this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNullOrWhiteSpace(this string @this)
        {
            return string.IsNullOrWhiteSpace(@this);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool OrdinalEquals(this string @this, string value, bool skipNull = false)
        {
            return InternalEquals(@this, value, StringComparison.Ordinal, skipNull);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool OrdinalStartsWith(this string @this, string value)
        {
            return InternalStartsWith(@this, value, StringComparison.Ordinal);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool OrdinalIgnoreCaseStartsWith(this string @this, string value)
        {
            return InternalStartsWith(@this, value, StringComparison.OrdinalIgnoreCase);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool OrdinalIgnoreCaseEquals(this string @this, string value, bool skipNull = false)
        {
            return InternalEquals(@this, value, StringComparison.OrdinalIgnoreCase, skipNull);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool InternalStartsWith(this string @this, string value, StringComparison stringComparison)
        {
            // There is no null check here: a null @this throws NullReferenceException, and a null
            // value makes StartsWith throw ArgumentNullException.
            return @this.StartsWith(value, stringComparison);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool InternalEquals(this string @this, string value, StringComparison stringComparison, bool skipNull)
        {
            // Two strings are equal if both are missing, or both are present and equal under the
            // comparison. Without skipNull, only null counts as missing, so null vs null is true
            // but null vs "" is false. With skipNull, empty also counts as missing, so null vs ""
            // is true. A lone null against a non-null value is false in both modes; otherwise
            // Equals decides, and "Ab" vs "aB" is true only under OrdinalIgnoreCase.
            return (skipNull ? @this.IsNullOrEmpty() && value.IsNullOrEmpty() : @this == null && value == null) || (@this != null && value != null && @this.Equals(value, stringComparison));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Format(this string @this, object arg)
        {
            // @this is the format template, so "Id {0}".Format(5) yields "Id 5".
            return string.Format(@this, arg);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string Format(this string @this, params object[] args)
        {
            // For a single non-array argument the overload above is chosen; this one takes several
            // arguments or an array.
            return string.Format(@this, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static IEqualityComparer<string> GetComparer(this StringComparison stringComparison)
        {
            // Each case returns the StringComparer with the same culture and case rules.
            switch (stringComparison)
            {
                case StringComparison.CurrentCulture:
                {
                    return StringComparer.CurrentCulture;
                }
                case StringComparison.CurrentCultureIgnoreCase:
                {
                    return StringComparer.CurrentCultureIgnoreCase;
                }
                case StringComparison.InvariantCulture:
                {
                    return StringComparer.InvariantCulture;
                }
                case StringComparison.InvariantCultureIgnoreCase:
                {
                    return StringComparer.InvariantCultureIgnoreCase;
                }
                case StringComparison.Ordinal:
                {
                    return StringComparer.Ordinal;
                }
                case StringComparison.OrdinalIgnoreCase:
                {
                    return StringComparer.OrdinalIgnoreCase;
                }
                default:
                {
                    // Any value outside the six named members falls back to the current-culture
                    // comparer instead of throwing.
                    return StringComparer.CurrentCulture;
                }
            }
        }
    }
}
