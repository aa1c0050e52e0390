/*
 * Wraps a list of issue type keys with an optional Id. Equality and hashing look only at the keys,
 * compared ordinally and in order, so ["a","b"] and ["b","a"] differ.
 */
using System;
using AI.Common;
using MessagePack;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Issue
{
    [MessagePackObject]
    public sealed class IssueTypeKeyStatistic : IEquatable<IssueTypeKeyStatistic>
    {
        public IssueTypeKeyStatistic(string[] issueTypeKeys)
        {
            IssueTypeKeys = issueTypeKeys;
        }

        /// <summary>
        /// Id stays empty when the single-argument constructor is used.
        /// </summary>
        public IssueTypeKeyStatistic(Guid id, string[] issueTypeKeys)
            : this(issueTypeKeys)
        {
            Id = id;
        }

        [Key("id")]
        public Guid Id { get; }

        [Key("issueTypeKeys")]
        public string[] IssueTypeKeys { get; set; }

        public bool Equals(IssueTypeKeyStatistic other)
        {
            return other != null &&
                IssueTypeKeys.SafeSequenceEqual(other.IssueTypeKeys, StringComparer.Ordinal);
        }

        public override int GetHashCode()
        {
            // Starts from a fixed seed, then adds each key with the ordinal comparer, matching
            // Equals.
            var hashCode = new HashCode(995569813).AddEnumerable(IssueTypeKeys, StringComparer.Ordinal);
            return (int)hashCode;
        }
    }
}
