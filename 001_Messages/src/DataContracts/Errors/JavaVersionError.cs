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
    /// Java version error
    /// </summary>
    [MessagePackObject]
    public sealed class JavaVersionError : JdkErrorMessageBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public JavaVersionError(string version, string architecture, string name, string expected)
        {
            // All four values feed equality, and each is compared ordinally. Two errors that
            // differ only in letter case, such as "x64" and "X64" for architecture, are not equal.
            Version = version;
            Architecture = architecture;
            Name = name;
            Expected = expected;
        }

        /// <summary>
        /// Version value
        /// </summary>
        [Key("version")]
        [JsonProperty("version")]
        public string Version { get; }

        /// <summary>
        /// Value of architecture
        /// </summary>
        [Key("architecture")]
        [JsonProperty("architecture")]
        public string Architecture { get; }

        /// <summary>
        /// Name of java version
        /// </summary>
        [Key("name")]
        [JsonProperty("name")]
        public string Name { get; }

        /// <summary>
        /// Expected bit of java install version architecture
        /// </summary>
        [Key("expected")]
        [JsonProperty("expected")]
        public string Expected { get; }

        /// <summary>
        /// Expected result to be use for answer
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public string ExpectedResult => ConvertBit(Expected);

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(Version).Add(Architecture).Add(Name).Add(Expected);

        #region IEquatable implementation

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is JavaVersionError error
                && Version.OrdinalEquals(error.Version)
                && Architecture.OrdinalEquals(error.Architecture)
                && Name.OrdinalEquals(error.Name)
                && Expected.OrdinalEquals(error.Expected);

        #endregion

        #region  ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // The order is base, Version, Architecture, Name, Expected. It mirrors the field list
            // in GetHashCode, and every field used in Equals must also appear here.
            HashCodeComputer ret = base.ComputeHash(computer);

            ret = ret.Add(Version);
            ret = ret.Add(Architecture);
            ret = ret.Add(Name);
            // Expected is hashed in its raw form, not as ExpectedResult, because equality is
            // defined on the stored value rather than on the ConvertBit output.
            return ret.Add(Expected);
        }

        #endregion
    }
}
