/*
 * Compares byte arrays by content through the UnsafeEquals extension and hashes them through
 * AI.Common.HashCode with a fixed seed. It is exposed as one lazily created instance.
 */
using AI.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Utilities.Common.Extensions;

namespace Utilities.Common
{
    public sealed class BinaryEqualityComparer : IEqualityComparer<byte[]>
    {
        private static readonly Lazy<IEqualityComparer<byte[]>> _instance = new(() => new BinaryEqualityComparer());
        public static IEqualityComparer<byte[]> Instance => _instance.Value;


        /// <summary>
        /// The private constructor leaves Instance as the only way to get a comparer.
        /// </summary>
        private BinaryEqualityComparer() { }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(byte[] x, byte[] y) => x.UnsafeEquals(y);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetHashCode(byte[] obj) => (int)new AI.Common.HashCode(130535269).AddEnumerable(obj);
    }
}
