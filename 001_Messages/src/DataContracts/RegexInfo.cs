/*
 * Pairs a regex pattern with a format string. The pattern is compiled lazily on the first read of
 * CompiledRegex. Instances are compared by ordinal equality of both strings.
 */
using MessagePack;
using System;
using System.Text.RegularExpressions;
using MessagePack.Formatters;
using Utilities.Common.Extensions;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class RegexInfo : IEquatable<RegexInfo>
    {
        private Lazy<Regex> _compiledRegex;
        [SerializationConstructor]
        public RegexInfo(string regex, string format)
        {
            Regex = regex;
            Format = format;
            // A null or empty pattern creates no Lazy, so CompiledRegex returns null. An invalid
            // pattern throws only when CompiledRegex is first read.
            if (!string.IsNullOrEmpty(regex))
                _compiledRegex = new Lazy<Regex>(() => new Regex(regex, RegexOptions.Compiled));
        }
        [Key(0)]
        public string Regex { get; }
        [Key(1)]
        public string Format { get; }
        [IgnoreMember]
        public Regex CompiledRegex => _compiledRegex?.Value;

        /// <summary>
        /// Hashes Format and then Regex, the same two fields that Equals compares, so equal
        /// instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new AI.Common.HashCode(2037006242);
            hashCode = hashCode.AddText(Format, null);
            return (int)hashCode.AddText(Regex, null);
        }

        public bool Equals(RegexInfo other) => other is not null 
                                               && Format.OrdinalEquals(other.Format) 
                                               && Regex.OrdinalEquals(other.Regex);
    }
}
