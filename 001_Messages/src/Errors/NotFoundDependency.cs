/*
 * Error for a dependency identified by a name and a version string. Equals and both hashes compare
 * both strings with case-sensitive ordinal rules, so "Lib" at "1.0" and "lib" at "1.0" are
 * different errors. The class adds only data, equality and hashing, with no message formatting.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// The MessagePack keys and the JSON names are identical, so both formats store these values as
    /// name and version.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class NotFoundDependency : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Name of the dependency that was not found.
        /// </summary>
        [Key("name")]
        [JsonProperty("name")]
        public string Name { get; }

        /// <summary>
        ///     Version of the dependency that was not found.
        /// </summary>
        [Key("version")]
        [JsonProperty("version")]
        public string Version { get; }

        /// <summary>
        /// The properties are get-only, so this constructor is the only way either deserializer
        /// sets them; its parameter names match the wire names.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public NotFoundDependency(string name, string version)
        {
            Name = name;
            Version = version;
        }

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(Name)
                .AddText(Version);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is NotFoundDependency error
            && Name.OrdinalEquals(error.Name)
            && Version.OrdinalEquals(error.Version);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(Name)
                .Add(Version);
    }
}
