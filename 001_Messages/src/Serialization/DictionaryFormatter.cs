/*
 * MessagePack formatter for Dictionary<string, T> whose deserialized dictionary takes its key
 * comparer from a StringComparison. On read, the base formatter creates the dictionary, adds each
 * entry and then completes it; on write, it enumerates the source.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters;
using Utilities.Common.Extensions;

namespace Messages.Serialization
{
    public sealed class DictionaryFormatter<T> : DictionaryFormatterBase<string, T, Dictionary<string, T>, IEnumerator<KeyValuePair<string, T>>, Dictionary<string, T>>
    {
        private readonly StringComparison _stringComparison;

        /// <summary>
        /// Without an argument the comparison is CurrentCulture.
        /// </summary>
        public DictionaryFormatter() : this(StringComparison.CurrentCulture)
        {
        }

        public DictionaryFormatter(StringComparison stringComparison)
        {
            _stringComparison = stringComparison;
        }

        protected override void Add(Dictionary<string, T> collection, int index, string key, T value, MessagePackSerializerOptions options)
        {
            // Dictionary.Add throws on a key the comparer treats as equal to an existing one, so a
            // duplicate key in the payload makes deserialization fail.
            collection.Add(key, value);
        }

        protected override Dictionary<string, T> Complete(Dictionary<string, T> intermediateCollection)
        {
            return intermediateCollection;
        }

        protected override Dictionary<string, T> Create(int count, MessagePackSerializerOptions options)
        {
            // The entry count from the payload becomes the initial capacity.
            return new Dictionary<string, T>(count, _stringComparison.GetComparer());
        }

        protected override IEnumerator<KeyValuePair<string, T>> GetSourceEnumerator(Dictionary<string, T> source)
        {
            return source.GetEnumerator();
        }
    }
}
