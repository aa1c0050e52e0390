/*
 * MessagePack formatter that reads a string collection into a HashSet whose comparer comes from a
 * StringComparison and returns it as IReadOnlyCollection<string>. Writing enumerates any
 * IReadOnlyCollection<string> and uses its Count as the length.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using MessagePack;
using Utilities.Common.Extensions;
using MessagePack.Formatters;

namespace Messages.Serialization
{
    public sealed class ReadOnlyHashSetFormatter : CollectionFormatterBase<string, HashSet<string>, IEnumerator<string>, IReadOnlyCollection<string>>
    {
        private readonly StringComparison _stringComparison;

        /// <summary>
        /// Without an argument the comparison is CurrentCulture.
        /// </summary>
        public ReadOnlyHashSetFormatter() : this(StringComparison.CurrentCulture)
        {
        }

        public ReadOnlyHashSetFormatter(StringComparison stringComparison)
        {
            _stringComparison = stringComparison;
        }

        protected override int? GetCount(IReadOnlyCollection<string> sequence)
        {
            return sequence.Count;
        }

        protected override IReadOnlyCollection<string> Complete(HashSet<string> intermediateCollection)
        {
            return intermediateCollection;
        }

        protected override IEnumerator<string> GetSourceEnumerator(IReadOnlyCollection<string> source)
        {
            return source.GetEnumerator();
        }

        protected override HashSet<string> Create(int count, MessagePackSerializerOptions options)
        {
            return new HashSet<string>(_stringComparison.GetComparer());
        }

        protected override void Add(HashSet<string> collection, int index, string value, MessagePackSerializerOptions options)
        {
            // HashSet.Add ignores a value the comparer treats as equal to one already present, so
            // duplicates collapse instead of failing; e.g. "a","a" gives a single element.
            collection.Add(value);
        }
    }
}
