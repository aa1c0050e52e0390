/*
 * Error for a package, identified by a package string and a type string. Equals and both hashes
 * compare the two with case-sensitive ordinal rules, so "Foo" and "foo" under the same type are
 * different errors. No message placeholders are filled here.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// The MessagePack keys and the JSON names are the same, package and type, so both formats name
    /// the fields alike.
    /// </summary>
    [MessagePackObject(false)]
    public sealed class NotFoundPackage : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Name of the package that was not found.
        /// </summary>
        [Key("package")]
        [JsonProperty("package")]
        public string Package { get; }

        /// <summary>
        ///     The name of the package manager that was used.
        /// </summary>
        [Key("type")]
        [JsonProperty("type")]
        public string Type { get; }

        /// <summary>
        /// Package and Type have no setters, so deserializers must pass both values through this
        /// constructor, whose parameter names match the wire names.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public NotFoundPackage(string package, string type)
        {
            Package = package;
            Type = type;
        }

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(Package)
                .AddText(Type);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is NotFoundPackage error
            && Package.OrdinalEquals(error.Package)
            && Type.OrdinalEquals(error.Type);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(Package)
                .Add(Type);
    }
}
