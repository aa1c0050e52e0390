/*
 * Error naming a project and a schema string, both compared case-sensitively in Equals and in both
 * hashes. FormatErrorMessageInternal fills the "{projectName}" and "{schema}" placeholders, so
 * "{projectName} uses {schema}" with "Web" and "ftp" becomes "Web uses ftp". A null value removes
 * its placeholder, as string.Replace does with a null replacement.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class NonFileSystemReferenceError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// There is no JsonProperty here, so the JSON name follows the serializer settings rather
        /// than this MessagePack key.
        /// </summary>
        [Key("projectName")]
        public string ProjectName { get; }

        [Key("schema")]
        public string Schema { get; }

        /// <summary>
        /// Both properties are get-only, so deserialization must supply them through these
        /// parameters.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public NonFileSystemReferenceError(string projectName, string schema)
        {
            ProjectName = projectName;
            Schema = schema;
        }

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage) =>
            message.Replace("{projectName}", ProjectName).Replace("{schema}", Schema);

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(ProjectName)
                .AddText(Schema);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is NonFileSystemReferenceError error
            && ProjectName.OrdinalEquals(error.ProjectName)
            && Schema.OrdinalEquals(error.Schema);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(ProjectName)
                .Add(Schema);
    }
}
