/*
 * Describes one component as a type string and a version string, fixed at construction, which
 * MessagePack and Json.NET both fill through the same two-argument constructor. Equality and
 * hashing both compare Type and Version ordinally, so they stay consistent wherever instances are
 * compared or used as keys.
 */
using System;
using System.Text.RegularExpressions;
using AI.Common;
using Utilities.Common.Extensions;

using MessagePack;

using Newtonsoft.Json;

namespace Messages.DataContracts
{
    [MessagePackObject(keyAsPropertyName: false)]
    [System.Diagnostics.DebuggerDisplay("{Type}: {Version}")]
    public sealed class ComponentVersion : IEquatable<ComponentVersion>
    {
        [Key("type")]
        public string Type { get; }

        [Key("version")]
        public string Version { get; }

        [JsonConstructor]
        [SerializationConstructor]
        public ComponentVersion(string type, string version)
        {
            Type = type;
            Version = version;
        }

        public string NormalizedVersion()
        {
            if (string.IsNullOrEmpty(Version))
                return Version;

            var versionNumberMatch = Regex.Match(Version, @"^\d+\.\d+\.\d+\.\d+");
            if (!versionNumberMatch.Success)
                throw new System.IO.InvalidDataException(Version);

            string normalizedVersion = versionNumberMatch.Value;
            return normalizedVersion;
        }

        /// <summary>
        /// Uses ordinal comparers so that strings differing only in case hash differently, matching
        /// the ordinal checks in Equals.
        /// </summary>
        public override int GetHashCode()
            => new AI.Common.HashCode()
                .Add(Type, StringComparer.Ordinal)
                .Add(Version, StringComparer.Ordinal)
                .Value;

        public bool Equals(ComponentVersion other)
            => other != null &&
               Type.OrdinalEquals(other.Type) &&
               Version.OrdinalEquals(other.Version);
    }
}
