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
    /// Package with provided name not found error
    /// </summary>
    [MessagePackObject]
    public sealed class NotFoundPackage : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public NotFoundPackage(string package, string type)
        {
            // Package and Type are both compared ordinally and case-sensitively when errors are
            // grouped.
            Package = package;
            Type = type;
        }

        /// <summary>
        /// Not found package
        /// </summary>
        [Key("package")]
        [JsonProperty("package")]
        public string Package { get; }

        /// <summary>
        /// Type of the package
        /// </summary>
        [Key("type")]
        [JsonProperty("type")]
        public string Type { get; }

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(Package).Add(Type);

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is NotFoundPackage error && Package.OrdinalEquals(error.Package) && Type.OrdinalEquals(error.Type);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // This follows the same order and case rules as GetHashCode and Equals. Keep the three
            // together when adding a field.
            HashCodeComputer ret = base.ComputeHash(computer);

            ret = ret.Add(Package);
            return ret.Add(Type);
        }
        #endregion
    }
}
