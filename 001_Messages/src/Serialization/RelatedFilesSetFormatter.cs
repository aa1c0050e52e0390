/*
 * Encodes a dictionary from string keys to read-only string collections as a MessagePack map. Each
 * collection goes to a ReadOnlyHashSetFormatter built with the same string comparison. On read,
 * the dictionary uses a comparer derived from that comparison, so lookups in the result follow it.
 * The parameterless constructor selects culture-sensitive comparison.
 */
using MessagePack;
using MessagePack.Formatters;
using System;
using System.Collections.Generic;
using Utilities.Common.Extensions;

namespace Messages.Serialization
{
    public sealed class RelatedFilesSetFormatter : IMessagePackFormatter<IReadOnlyDictionary<string, IReadOnlyCollection<string>>>
    {
        private readonly ReadOnlyHashSetFormatter _valueFormatter;
        private readonly StringComparison _stringComparison;

        public RelatedFilesSetFormatter() : this(StringComparison.CurrentCulture)
        {
        }

        public RelatedFilesSetFormatter(StringComparison stringComparison)
        {
            _stringComparison = stringComparison;
            _valueFormatter = new ReadOnlyHashSetFormatter(_stringComparison);
        }

        public void Serialize(ref MessagePackWriter writer, IReadOnlyDictionary<string, IReadOnlyCollection<string>> value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            // The header count comes from the dictionary, and each entry is written as a key
            // string followed by its collection.
            writer.WriteMapHeader(value.Count);                

            foreach (var pair in value)
            {
                writer.Write(pair.Key);

                _valueFormatter.Serialize(ref writer, pair.Value, options);
            }
        }

        public IReadOnlyDictionary<string, IReadOnlyCollection<string>> Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            var count = reader.ReadMapHeader();
            // Capacity is set from the map header count, and the comparer comes from the
            // comparison setting. Under an ignore-case comparison, the keys "A.cs" and "a.cs" are
            // the same key.
            var dic = new Dictionary<string, IReadOnlyCollection<string>>(count, _stringComparison.GetComparer());
            
            for (int i = 0; i < count; i++)
            {
                var key = reader.ReadString();
                var value = _valueFormatter.Deserialize(ref reader, options);

                // Add throws on a key that is already present under the comparer. An encoded map
                // with keys that differ only in case therefore fails to load under an ignore-case
                // comparison instead of merging.
                dic.Add(key, value);
            }

            return dic;
        }
    }
}
