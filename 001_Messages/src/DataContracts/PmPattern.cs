/*
 * Describes an immutable search pattern stored with MessagePack under string keys, and gives it
 * value equality. Equals and GetHashCode use Key, Pattern, FilenameWildcard and the language flags
 * but not DataFormat, so two patterns differing only in format count as equal; ToString shows just
 * the key and format.
 */
using System;
using AI.Common;
using MessagePack;
using Messages.AI2;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;
using Messages.DataContracts.PmTaint;
using AI.Domain.ScanSettings.Enums;
using Messages.AI2.PmItems;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class PmPattern : IEquatable<PmPattern>
    {
        /// <summary>
        /// MessagePack builds instances through this constructor, as the class has no setters.
        /// </summary>
        [SerializationConstructor]
        public PmPattern(string key, string pattern, string filenameWildcard, ProgrammingLanguages programmingLanguages, DataFormat dataFormat)
        {
            Key = key;
            Pattern = pattern;
            FilenameWildcard = filenameWildcard;
            ProgrammingLanguages = programmingLanguages;
            DataFormat = dataFormat;
        }

        [Key("key")]
        public string Key { get; }

        [Key("pattern")]
        public string Pattern { get; }

        [Key("filenameWildcard")]
        public string FilenameWildcard { get; }

        [Key("programmingLanguages")]
        public ProgrammingLanguages ProgrammingLanguages { get; }

        [Key("dataFormat")]
        public DataFormat DataFormat { get; }

        // ReSharper disable once NonReadonlyMemberInGetHashCode
        public override int GetHashCode() =>  HashCode.Create()
            .AddText(Key)
            .AddText(Pattern)
            .AddText(FilenameWildcard)
            .Add((int)ProgrammingLanguages);

        /// <summary>
        /// Returns false for null; the cheap flag comparison runs before the ordinal string checks.
        /// </summary>
        public bool Equals(PmPattern other)
        {
            return other != null
                   && ProgrammingLanguages == other.ProgrammingLanguages
                   && Key.OrdinalEquals(other.Key)
                   && Pattern.OrdinalEquals(other.Pattern)
                   && FilenameWildcard.OrdinalEquals(other.FilenameWildcard);
        }

        /// <summary>
        /// Leaves out Pattern and FilenameWildcard, so distinct patterns can print alike.
        /// </summary>
        public override string ToString() => $"{Key}; ({DataFormat})";
    }
}
