/*
 * Error carrying one prefix string, matched case-sensitively in Equals and in both hashes.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// The class is not sealed, so the `is` test in Equals also accepts a subclass instance that
    /// has the same Prefix.
    /// </summary>
    public class NotFoundUserPackageWithSpecifiedPrefix : ErrorBase, IEquatable<ErrorBase>
    {
        [Key("prefix")]
        [JsonProperty("prefix")]
        public string Prefix { get; }

        /// <summary>
        /// Prefix is get-only; both deserializers supply it through this parameter, named to match
        /// "prefix".
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public NotFoundUserPackageWithSpecifiedPrefix(string prefix) => Prefix = prefix;

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(Prefix);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is NotFoundUserPackageWithSpecifiedPrefix error
            && Prefix.OrdinalEquals(error.Prefix);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(Prefix);
    }
}
