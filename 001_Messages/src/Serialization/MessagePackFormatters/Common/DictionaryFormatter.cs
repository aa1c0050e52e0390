/*
 * MessagePack formatter for string-keyed dictionaries that builds each deserialized dictionary
 * with a key comparer taken from the configured StringComparison, which is culture-sensitive by
 * default. The library base class drives reading and writing, calling Create once, then Add for
 * each entry, then Complete.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters;
using Utilities.Common.Extensions;

namespace Messages.Serialization.MessagePackFormatters.Common
{
	/// <summary>
	/// Formatter for Dictionary <see cref="Dictionary{TKey,TValue}"/> serialization
	/// </summary>
	public sealed class DictionaryFormatter<T> : DictionaryFormatterBase<string, T, Dictionary<string, T>, IEnumerator<KeyValuePair<string, T>>, Dictionary<string, T>>
	{
		private readonly StringComparison _stringComparison;

		public DictionaryFormatter() : this(StringComparison.CurrentCulture) { }

		public DictionaryFormatter(StringComparison stringComparison)
		{
			_stringComparison = stringComparison;
		}

		protected override void Add(Dictionary<string, T> collection, int index, string key, T value, MessagePackSerializerOptions options)
		{
			// Dictionary.Add throws when the comparer judges a key equal to an earlier one, so
			// such data fails to deserialize.
			collection.Add(key, value);
		}

		protected override Dictionary<string, T> Complete(Dictionary<string, T> intermediateCollection)
		{
			return intermediateCollection;
		}

		protected override Dictionary<string, T> Create(int count, MessagePackSerializerOptions options)
		{
			return new Dictionary<string, T>(count, _stringComparison.GetComparer());
		}

		protected override IEnumerator<KeyValuePair<string, T>> GetSourceEnumerator(Dictionary<string, T> source)
		{
			return source.GetEnumerator();
		}
	}
}
