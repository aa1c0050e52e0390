/*
 * Builds an IEqualityComparer<T> from an equality delegate and an optional hashing delegate, for
 * dictionaries, sets and LINQ operators that accept a comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Utilities.Common
{
    public sealed class AnonymousEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _equalityComparison;
        private readonly Func<T, int> _getHashCode;

        public AnonymousEqualityComparer(Func<T, T, bool> equalityComparison)
            : this(equalityComparison, null)
        {
        }

        public AnonymousEqualityComparer(Func<T, T, bool> equalityComparison, Func<T, int> getHashCode)
        {
            _equalityComparison = equalityComparison ?? throw new ArgumentNullException(nameof(equalityComparison));
            _getHashCode = getHashCode;
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(T x, T y) => _equalityComparison(x, y);


        /// <summary>
        /// Without a hashing delegate this falls back to obj.GetHashCode(). The equality delegate
        /// must then agree with the type's own hashing, or hashed lookups miss equal items, and a
        /// null reference obj throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetHashCode(T obj) => _getHashCode?.Invoke(obj) ?? obj.GetHashCode();
    }
}
