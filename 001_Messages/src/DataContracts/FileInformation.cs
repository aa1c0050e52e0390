/*
 * Serializable description of one file to match: two sets of regex entries, a set of hash entries,
 * a relative path and a path inside a jar, stored under MessagePack keys 0 to 4. Value equality
 * and hashing cover all five members.
 */
using System;
using System.Collections.Generic;
using AI.Common;
using MessagePack;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class FileInformation : IEquatable<FileInformation>
    {
        [SerializationConstructor]
        public FileInformation(
            IReadOnlyCollection<RegexInfo> regexName,
            IReadOnlyCollection<RegexInfo> regexFile,
            IReadOnlyCollection<HashData> hashes,
            string relativePath,
            string pathInJar)
        {
            RegexName = regexName;
            RegexFile = regexFile;
            Hashes = hashes;
            RelativePath = relativePath;
            PathInJar = pathInJar;
        }

        [Key(0)]
        public IReadOnlyCollection<RegexInfo> RegexName { get; }

        [Key(1)]
        public IReadOnlyCollection<RegexInfo> RegexFile { get; }

        [Key(2)]
        public IReadOnlyCollection<HashData> Hashes { get; }

        [Key(3)]
        public string RelativePath { get; }

        [Key(4)]
        public string PathInJar { get; }

        /// <summary>
        /// Mixes the two paths first and then the three collections, the same members Equals
        /// checks.
        /// </summary>
        public override int GetHashCode() =>
            new HashCode(-603068553)
                .AddText(RelativePath)
                .AddText(PathInJar)
                .AddEnumerable(RegexName)
                .AddEnumerable(RegexFile)
                .AddEnumerable(Hashes); // No cast

        /// <summary>
        /// Both paths are compared ordinally and case-sensitively, so paths differing only in
        /// letter case are unequal; the three collections then go through SafeSequenceEqual in
        /// turn, stopping at the first mismatch.
        /// </summary>
        public bool Equals(FileInformation other) =>
            other != null
            && RelativePath.OrdinalEquals(other.RelativePath)
            && PathInJar.OrdinalEquals(other.PathInJar)
            && RegexName.SafeSequenceEqual(other.RegexName)
            && RegexFile.SafeSequenceEqual(other.RegexFile)
            && Hashes.SafeSequenceEqual(other.Hashes);
    }
}
