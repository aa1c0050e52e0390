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
    /// Invalide protocol version result returned
    /// </summary>
    [MessagePackObject]
    public sealed class InvalidResultProtocolVersion : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public InvalidResultProtocolVersion(string requestedVersion, string versionUsedInstead)
        {
            // Both values are kept exactly as given. Equality compares them with ordinal,
            // case-sensitive matching, so "1.0" and "1.0 " are different errors.
            RequestedVersion = requestedVersion;
            VersionUsedInstead = versionUsedInstead;
        }

        /// <summary>
        /// The requested message version
        /// </summary>
        [Key("requestedVersion")]
        public string RequestedVersion { get; }

        /// <summary>
        /// The version returned instead of the requested one
        /// </summary>
        [Key("versionUsedInstead")]
        public string VersionUsedInstead { get; }

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(RequestedVersion).Add(VersionUsedInstead);

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is InvalidResultProtocolVersion error && RequestedVersion.OrdinalEquals(error.RequestedVersion) && VersionUsedInstead.OrdinalEquals(error.VersionUsedInstead);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // The base hash is folded in first, then the requested version, then the replacement
            // version. Keep this order in step with GetHashCode and Equals, or records that
            // compare equal could hash differently.
            HashCodeComputer ret = base.ComputeHash(computer);

            // Version strings are added case-sensitively, matching the OrdinalEquals checks in
            // Equals.
            ret = ret.Add(RequestedVersion);
            return ret.Add(VersionUsedInstead);
        }

        #endregion
    }
}
