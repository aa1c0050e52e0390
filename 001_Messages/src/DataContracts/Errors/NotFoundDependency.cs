using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Not found dependency in the resources
    /// </summary>
    [MessagePackObject]
    public sealed class NotFoundDependency : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public NotFoundDependency(string name, string version)
        {
            // Name and Version are compared ordinally, so a dependency with the same name in a
            // different case counts as a separate error.
            Name = name;
            Version = version;
        }

        /// <summary>
        /// Name of the dependnecy (Group for Maven, Name for JS/.Net)
        /// </summary>
        [Key("name")]
        [JsonProperty("name")]
        public string Name { get; }

        /// <summary>
        /// Version of the dependency that was not found
        /// </summary>
        [Key("version")]
        [JsonProperty("version")]
        public string Version { get; }

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(Name).Add(Version);

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is NotFoundDependency error && Name.OrdinalEquals(error.Name) && Version.OrdinalEquals(error.Version);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // The order is base, Name, Version, mirroring GetHashCode. Both are case-sensitive,
            // like the OrdinalEquals checks in Equals.
            HashCodeComputer ret = base.ComputeHash(computer);

            ret = ret.Add(Name);
            return ret.Add(Version);
        }
        #endregion
    }
}
