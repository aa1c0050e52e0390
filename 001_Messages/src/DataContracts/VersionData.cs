/*
 * Version constraint contract holding an exact version and a start-to-end range with inclusive
 * flags. It is serialized by MessagePack under keys 0 to 4 and compared by all five fields.
 */
using MessagePack;
using System;
using Utilities.Common.Extensions;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class VersionData : IEquatable<VersionData>
    {
        /// <summary>
        /// Values are stored as given. Nothing checks that start precedes end or that the strings
        /// parse as versions.
        /// </summary>
        public VersionData(
            string version,
            string versionStart,
            bool includeStart,
            string versionEnd,
            bool includeEnd)
        {
            Version = version;
            VersionStart = versionStart;
            IncludeStart = includeStart;
            VersionEnd = versionEnd;
            IncludeEnd = includeEnd;
        }
        [Key(0)]
        public string Version { get; }
        [Key(1)]
        public string VersionStart { get; }
        [Key(2)]
        public bool IncludeStart { get; }
        [Key(3)]
        public string VersionEnd { get; }
        [Key(4)]
        public bool IncludeEnd { get; }

        /// <summary>
        /// Hashes all five fields, the same set that Equals compares, so equal instances share a
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new AI.Common.HashCode(1551550911);
            hashCode = hashCode.AddText(Version, null);
            hashCode = hashCode.Add(IncludeEnd);
            hashCode = hashCode.Add(IncludeStart);
            hashCode = hashCode.AddText(VersionStart, null);
            return (int)hashCode.AddText(VersionEnd, null);
        }

        /// <summary>
        /// Any difference in a flag or in one string makes two instances unequal. Strings compare
        /// ordinally, so "1.0" and "1.00" differ.
        /// </summary>
        public bool Equals(VersionData other) => other is not null 
                                                 && IncludeStart == other.IncludeStart 
                                                 && IncludeEnd == other.IncludeEnd 
                                                 && Version.OrdinalEquals(other.Version)
                                                 && VersionEnd.OrdinalEquals(other.VersionEnd)
                                                 && VersionStart.OrdinalEquals(other.VersionStart);
    }
}
