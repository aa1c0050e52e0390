using System;
using System.Collections.Generic;

namespace AI.Common
{
    /// <summary>
    /// Immutable, seedable hash-code combiner: every Add returns a new value, so callers chain the
    /// calls or write <c>hash = hash.Add(x)</c>. Null values and null sequences add a zero.
    /// </summary>
    public readonly struct HashCode
    {
        private const int DefaultSeed = 17;
        private const int Multiplier = 31;

        public HashCode() : this(DefaultSeed) { }

        public HashCode(int seed)
        {
            Value = seed;
        }

        public int Value { get; }

        public static HashCode Create() => new();

        public HashCode Add<T>(T value) => Combine(value is null ? 0 : EqualityComparer<T>.Default.GetHashCode(value));

        public HashCode Add(string text, StringComparer comparer) => AddText(text, comparer);

        /// <summary>
        /// Adds the value's hash by the given comparer; without one the default comparer is used.
        /// </summary>
        public HashCode Add<T>(T value, IEqualityComparer<T> comparer) => Combine(value is null ? 0 : (comparer ?? EqualityComparer<T>.Default).GetHashCode(value));

        public HashCode AddText(string text) => AddText(text, StringComparer.Ordinal);

        public HashCode AddText(string text, StringComparer comparer) => Combine(text is null ? 0 : (comparer ?? StringComparer.Ordinal).GetHashCode(text));

        public HashCode AddEnumerable<T>(IEnumerable<T> items)
        {
            if (items is null)
                return Combine(0);

            var hash = this;
            foreach (var item in items)
                hash = hash.Add(item);

            return hash;
        }

        public HashCode AddEnumerable(IEnumerable<string> items, StringComparer comparer)
        {
            if (items is null)
                return Combine(0);

            var hash = this;
            foreach (var item in items)
                hash = hash.AddText(item, comparer);

            return hash;
        }

        public HashCode AddArray<T>(T[] items) => AddEnumerable(items);

        public int ToHashCode() => Value;

        public override int GetHashCode() => Value;

        public static implicit operator int(HashCode hashCode) => hashCode.Value;

        /// <summary>
        /// A seed written as a plain number: <c>HashCode hash = 17;</c>.
        /// </summary>
        public static implicit operator HashCode(int seed) => new(seed);

        private HashCode Combine(int hash) => new(unchecked(Value * Multiplier + hash));
    }
}
