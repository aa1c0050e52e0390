/*
 * Adapts a Comparison<T> delegate into both the generic and the non-generic comparer interfaces,
 * so one lambda can serve generic sorts and older APIs that take IComparer.
 */
using AI.Common;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Utilities.Common
{
    public sealed class AnonymousComparer<T> : IComparer<T>, IComparer
    {
        private readonly Comparison<T> _comparison;

        public AnonymousComparer(Comparison<T> comparison)
        {
            _comparison = comparison ?? throw new ArgumentNullException(nameof(comparison));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int Compare(T x, T y) => _comparison(x, y);

        /// <summary>
        /// If either argument is not a T, null included, the delegate is bypassed and
        /// Comparer.Default decides.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x is T tx && y is T ty)
                return _comparison(tx, ty);

            return Comparer.Default.Compare(x, y);
        }
    }
}
