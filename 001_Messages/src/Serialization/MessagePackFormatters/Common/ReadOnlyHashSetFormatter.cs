/*
 * Reads a MessagePack string array into a HashSet that compares with the configured
 * StringComparison, culture-sensitive by default, and exposes it as IReadOnlyCollection. Writing
 * accepts any read-only string collection and uses its Count for the array header.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters;
using Utilities.Common.Extensions;

namespace Messages.Serialization.MessagePackFormatters.Common
{
	/// <summary>
	/// Formatter for HashSet <see cref="HashSet{InputDataFormat}"/> serialization
	/// </summary>
	public sealed class ReadOnlyHashSetFormatter : CollectionFormatterBase<string, HashSet<string>, IEnumerator<string>, IReadOnlyCollection<string>>
	{
		private readonly StringComparison _stringComparison;

		public ReadOnlyHashSetFormatter() : this(StringComparison.CurrentCulture) { }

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
			// HashSet.Add ignores an item equal to one already present, so duplicates in the data
			// collapse: ["a", "a"] reads back as a one-element set.
			collection.Add(value);
		}
	}
}
