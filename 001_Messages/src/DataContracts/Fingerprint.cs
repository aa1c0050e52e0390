/*
 * Serializable component fingerprint: a component name with its file descriptions and version
 * maps, plus a UnitOrder string, under MessagePack keys 0 to 3. Equality and hashing use the name
 * and both collections.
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
    [DebuggerDisplay("ComponentName = {ComponentName}")]
    [MessagePackObject]
    public sealed class Fingerprint : IEquatable<Fingerprint>
    {
        [SerializationConstructor]
        public Fingerprint(string name, IReadOnlyCollection<FileInformation> fileInformations, IReadOnlyCollection<ComponentVersionMap> versionMaps, string unitOrder)
        {
            ComponentName = name;
            FileInformations = fileInformations;
            VersionMaps = versionMaps;
            UnitOrder = unitOrder;
        }

        [Key(0)]
        public string ComponentName { get; }

        [Key(1)]
        public IReadOnlyCollection<FileInformation> FileInformations { get; }

        [Key(2)]
        public IReadOnlyCollection<ComponentVersionMap> VersionMaps { get; }

        /// <summary>
        /// UnitOrder is serialized but left out of both GetHashCode and Equals, so two fingerprints
        /// differing only here are equal.
        /// </summary>
        [Key(3)]
        public string UnitOrder { get; }

        public override int GetHashCode() =>
            new HashCode(1656360169)
                .AddText(ComponentName)
                .AddEnumerable(FileInformations)
                .AddEnumerable(VersionMaps); // No cast

        /// <summary>
        /// The component name is compared ordinally and case-sensitively before the collections are
        /// checked.
        /// </summary>
        public bool Equals(Fingerprint other) =>
            other != null
            && ComponentName.OrdinalEquals(other.ComponentName)
            && FileInformations.SafeSequenceEqual(other.FileInformations)
            && VersionMaps.SafeSequenceEqual(other.VersionMaps);
    }
}
