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
    /// Error during restoring packages
    /// </summary>
    public class PackagesRestoreError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public PackagesRestoreError(string type)
        {
            // Type has a public setter, so mutating it after the record is placed in a hashed
            // collection changes its hash and breaks lookups.
            Type = type;
        }

        /// <summary>
        /// Type of the package
        /// </summary>
        [Key("type")]
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).AddText(Type);

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is PackagesRestoreError error && Type.OrdinalEquals(error.Type);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // Type is the only field added after the base hash, and it is case-sensitive like
            // Equals.
            HashCodeComputer ret = base.ComputeHash(computer);

            return ret.Add(Type);
        }
        #endregion
    }
}
