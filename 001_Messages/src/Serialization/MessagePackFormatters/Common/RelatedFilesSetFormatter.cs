/*
 * Writes a map from path strings to string collections as a MessagePack map whose values are
 * string arrays. It reads the map back into a dictionary whose keys and value sets share one
 * StringComparison comparer. Each value goes through the ReadOnlyHashSetFormatter built in the
 * constructor, so the collections that come back are hash sets with duplicates removed.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters;
using Utilities.Common.Extensions;

namespace Messages.Serialization.MessagePackFormatters.Common
{
	/// <summary>
	/// Formatter for Dictionary <see cref="Dictionary{TKey,TValue}"/> serialization where keys are string file paths and values are related paths
	/// </summary>
	public sealed class RelatedFilesSetFormatter : IMessagePackFormatter<IReadOnlyDictionary<string, IReadOnlyCollection<string>>>
	{
		private readonly ReadOnlyHashSetFormatter _valueFormatter;
		private readonly StringComparison _stringComparison;

		public RelatedFilesSetFormatter() : this(StringComparison.CurrentCulture) { }

		public RelatedFilesSetFormatter(StringComparison stringComparison)
		{
			_stringComparison = stringComparison;
			// The value formatter gets the same comparison as the keys, so matching behaves alike
			// for keys and for related paths.
			_valueFormatter = new ReadOnlyHashSetFormatter(_stringComparison);
		}

		/// <summary>
		/// Serialize a dictionary of files and relation paths
		/// </summary>
		public void Serialize(ref MessagePackWriter writer, IReadOnlyDictionary<string, IReadOnlyCollection<string>> value, MessagePackSerializerOptions options)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}

			// The header carries the entry count, which Deserialize uses both to bound its loop
			// and to presize the dictionary.
			writer.WriteMapHeader(value.Count);
			foreach (KeyValuePair<string, IReadOnlyCollection<string>> kvp in value)
			{
				writer.Write(kvp.Key);
				_valueFormatter.Serialize(ref writer, kvp.Value, options);
			}
		}

		/// <summary>
		/// Deserialize a dictionary
		/// </summary>
		public IReadOnlyDictionary<string, IReadOnlyCollection<string>> Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil())
			{
				return null;
			}

			int count = reader.ReadMapHeader();
			var dictionary = new Dictionary<string, IReadOnlyCollection<string>>(count, _stringComparison.GetComparer());

			for (int i = 0; i < count; i++)
			{
				string path = reader.ReadString();
				if (path != null)
				{
					var collection = _valueFormatter.Deserialize(ref reader, options);
					// Dictionary.Add throws if two keys compare equal under the chosen comparer.
					dictionary.Add(path, collection);
				}
			}

			return dictionary;
		}
	}
}
