using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Utilities.Common.Extensions
{
    /// <summary>
    /// Extension methods on <see cref="Enum"/> types.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Deconstructs enumerator with flags into an array of consisting member of given value (excluding default value of an enumerator).
        /// </summary>
        /// <typeparam name="T">The type of enum.</typeparam>
        /// <param name="value">Instance of an enumerator.</param>
        /// <returns>Array of consisting enumerator values in given enumerator value.</returns>
        public static T[] ToArray<T>(this T value) where T : struct, Enum
        {
            T defaultValue;
            defaultValue = default;

            // A zero value keeps the default member in the result, because HasFlag of zero is
            // always true; for a non-zero value the default member is left out.
            var excludeDefaultValue = !EqualityComparer<T>.Default.Equals(value, defaultValue);
            // Every member whose bits are all set in value is returned, including combined
            // members. Example: with Read=1, Write=2, ReadWrite=3, the value 3 yields Read, Write
            // and ReadWrite.
            return Enum.GetValues(value.GetType()).Cast<T>().
                Where(x => !excludeDefaultValue ?
                value.HasFlag((Enum)x) :
                value.HasFlag((Enum)x) && !EqualityComparer<T>.Default.Equals(x, defaultValue)).ToArray();
        }

        /// <summary>
        /// Returns how many value bits is setted to given number.
        /// </summary>
        /// <param name="value">Falgs number.</param>
        /// <returns>Returns how many value bits is setted to given number.</returns>
        public static int ValuesCount<T>(this T value) where T : Enum
            => BitOperations.PopCount(Convert.ToUInt64(value));
    }
}
