/*
 * Serializable pairing of a fingerprint identifier with its version entries, stored under
 * MessagePack integer keys 0 and 1, with value equality over both.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using AI.Common;
using MessagePack;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts
{
    [DebuggerDisplay("FingerprintId={FingerprintId}")]
    [MessagePackObject]
    public sealed class ComponentVersionMap : IEquatable<ComponentVersionMap>
    {
        [SerializationConstructor]
        public ComponentVersionMap(string fingerprintId, IReadOnlyCollection<VersionData> versions)
        {
            FingerprintId = fingerprintId;
            Versions = versions;
        }

        [Key(0)] 
        public string FingerprintId { get; }

        [Key(1)]
        public IReadOnlyCollection<VersionData> Versions { get; }

        /// <summary>
        /// Hashes exactly the two members that Equals compares, seeded with a fixed constant.
        /// </summary>
        public override int GetHashCode() =>
            new HashCode(-353265080)
                .AddText(FingerprintId)
                .AddEnumerable(Versions); // No cast

        /// <summary>
        /// The identifier is compared ordinally and case-sensitively; the version collections are
        /// then compared with SafeSequenceEqual.
        /// </summary>
        public bool Equals(ComponentVersionMap other) =>
            other != null
            && FingerprintId.OrdinalEquals(other.FingerprintId)
            && Versions.SafeSequenceEqual(other.Versions);
    }
}
