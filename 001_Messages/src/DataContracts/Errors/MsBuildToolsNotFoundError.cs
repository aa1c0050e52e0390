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
    /// Error occurs when MSBuild tools are not found.
    /// </summary>
    public sealed class MsBuildToolsNotFoundError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public MsBuildToolsNotFoundError(string version)
        {
            // This value is the only detail substituted into the message template, as "{version}".
            Version = version;
        }

        /// <summary>
        /// Version parameter text from MSBuild message
        /// </summary>
        [Key("version")]
        [JsonProperty("Version")]
        public string Version { get; }

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) => message.Replace("{version}", Version);

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).AddText(Version);

        #region IEquatable implementation
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Versions are compared ordinally and case-sensitively.
            return other is MsBuildToolsNotFoundError error && Version.OrdinalEquals(error.Version);
        }

        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // Only Version is added after the base hash. Any new field used in Equals must be
            // added here as well.
            HashCodeComputer ret = base.ComputeHash(computer);

            return ret.Add(Version);
        }

        #endregion
    }
}
