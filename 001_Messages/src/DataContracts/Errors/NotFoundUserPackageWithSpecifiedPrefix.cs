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
    /// Package with user prefix was not found
    /// </summary>
    public class NotFoundUserPackageWithSpecifiedPrefix : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public NotFoundUserPackageWithSpecifiedPrefix(string prefix)
        {
            // Prefix is the only identifying detail. Two errors with the same prefix compare equal
            // and hash alike.
            Prefix = prefix;
        }

        /// <summary>
        /// Prefix value
        /// </summary>
        [Key("prefix")]
        [JsonProperty("prefix")]
        public string Prefix { get; }

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).AddText(Prefix);

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is NotFoundUserPackageWithSpecifiedPrefix error && Prefix.OrdinalEquals(error.Prefix);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // Prefix is hashed case-sensitively, matching the OrdinalEquals check in Equals.
            HashCodeComputer ret = base.ComputeHash(computer);

            return ret.Add(Prefix);
        }
        #endregion
    }
}
