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
    /// Information about missing JDK source
    /// </summary>
    [MessagePackObject]
    public sealed class JdkNotFound : JdkErrorMessageBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public JdkNotFound(string expectedPath, string expectedVersion)
        {
            // The path is later compared without regard to case, while the version is compared
            // exactly. Two reports of the same folder in different casing therefore collapse into
            // one error.
            ExpectedPath = expectedPath;
            ExpectedVersion = expectedVersion;
        }

        /// <summary>
        /// Specific file/folder that was expected to be present in JDK file structure to obtain OK result
        /// </summary>
        [Key("expectedPath")]
        [JsonProperty("expectedPath")]
        public string ExpectedPath { get; }

        /// <summary>
        /// Specific required JDK version for check
        /// </summary>
        [Key("expectedVersion")]
        [JsonProperty("expectedVersion")]
        public string ExpectedVersion { get; }

        /// <summary>
        /// Expected result bit version to be use for answer
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public string ExpectedVersionResult => ConvertBit(ExpectedVersion);

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(ExpectedPath, StringComparer.OrdinalIgnoreCase).Add(ExpectedVersion);

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is JdkNotFound error
                && ExpectedPath.OrdinalIgnoreCaseEquals(error.ExpectedPath)
                && ExpectedVersion.OrdinalEquals(error.ExpectedVersion);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // The hash must follow the same case rules as Equals.
            HashCodeComputer ret = base.ComputeHash(computer);

            // Passing true hashes ExpectedPath case-insensitively, in line with
            // OrdinalIgnoreCaseEquals and the OrdinalIgnoreCase comparer in GetHashCode. Dropping
            // it would give equal records different hashes.
            ret = ret.Add(ExpectedPath, true);
            return ret.Add(ExpectedVersion);
        }
        #endregion
    }
}
