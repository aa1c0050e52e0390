/*
 * Records the component versions, hash and extra options that a scan environment holds, as
 * MessagePack maps with string keys. It also gives value equality, so two environments can be
 * compared member by member and used in hashed collections.
 */
using System.Collections.Generic;
using MessagePack;
using AI.Common;
using Utilities.Common.Extensions;

namespace Messages.DataContracts
{
    [MessagePackObject(keyAsPropertyName: false)]
    public sealed class ScanEnvironment : System.IEquatable<ScanEnvironment>
    {
        [SerializationConstructor]
        public ScanEnvironment()
        {
        }

        [Key("infrastructureVersion")]
        public ComponentVersion InfrastructureVersion { get; set; }

        [Key("componentVersions")]
        public IReadOnlyCollection<ComponentVersion> ComponentVersions { get; set; }

        [Key("installatorVersion")]
        public ComponentVersion InstallatorVersion { get; set; }

        [Key("clientVersion")]
        public ComponentVersion ClientVersion { get; set; }

        /// <summary>
        /// Left out of both GetHashCode and Equals, so two environments that differ only here
        /// compare equal and hash alike.
        /// </summary>
        [System.Obsolete("not used in current version")]
        [Key("yaraHash")]
        public byte[] YaraHash { get; set; }

        [Key("pmHash")]
        public byte[] PmHash { get; set; }

        [Key("extraOptions")]
        public ScanExtraOptions ExtraOptions { get; set; }

        /// <summary>
        /// Folds in the same six members that Equals compares, keeping equal environments on equal
        /// hashes.
        /// </summary>
        public override int GetHashCode()
            => new HashCode()
                .Add(InfrastructureVersion)
                .AddEnumerable(ComponentVersions)
                .Add(InstallatorVersion)
                .Add(ClientVersion)
                .AddArray(PmHash)
                .Add(ExtraOptions)
                .Value;

        /// <summary>
        /// Compares InfrastructureVersion, ComponentVersions, InstallatorVersion, ClientVersion,
        /// PmHash and ExtraOptions in turn, stopping at the first mismatch.
        /// </summary>
        public bool Equals(ScanEnvironment other)
            => other != null &&
               InfrastructureVersion.SafeEquals(other.InfrastructureVersion) &&
               ComponentVersions.SafeSequenceEqual(other.ComponentVersions) &&
               InstallatorVersion.SafeEquals(other.InstallatorVersion) &&
               ClientVersion.SafeEquals(other.ClientVersion) &&
               PmHash.UnsafeEquals(other.PmHash) &&
               ExtraOptions.SafeEquals(other.ExtraOptions);
    }

    /// <summary>
    /// Holds extra scan switches; equality rests on the single FullRescanOnNewFilesAdded flag.
    /// </summary>
    [MessagePackObject(keyAsPropertyName: false)]
    public sealed class ScanExtraOptions : System.IEquatable<ScanExtraOptions>
    {
        [Key("fullRescanOnNewFilesAdded")]
        public bool FullRescanOnNewFilesAdded { get; set; }

        public bool Equals(ScanExtraOptions other)
            => other != null &&
               FullRescanOnNewFilesAdded == other.FullRescanOnNewFilesAdded;

        /// <summary>
        /// Seeds HashCode with a fixed constant and then adds the flag, so only two hash values are
        /// possible.
        /// </summary>
        public override int GetHashCode() =>
            (int)new HashCode(743639890).Add(FullRescanOnNewFilesAdded);
    }
}
