/*
 * Serializable pair of a hash string and a version string, under MessagePack keys 0 and 1, with
 * value equality over both.
 */
using System;
using AI.Common;
using MessagePack;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class HashData : IEquatable<HashData>
    {
        public HashData(string hash, string version)
        {
            Hash = hash;
            Version = version;
        }

        [Key(0)]
        public string Hash { get; }

        [Key(1)]
        public string Version { get; }

        public override int GetHashCode() =>
            new HashCode(-1022902665)
                .AddText(Hash)
                .AddText(Version); // No cast

        /// <summary>
        /// Both strings are compared ordinally, so a hash differing only in letter case makes the
        /// pair unequal.
        /// </summary>
        public bool Equals(HashData other) =>
            other != null
            && Hash.OrdinalEquals(other.Hash)
            && Version.OrdinalEquals(other.Version);
    }
}
