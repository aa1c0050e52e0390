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
    /// Reference dependency is not from file system
    /// </summary>
    [MessagePackObject]
    public sealed class NonFileSystemReferenceError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public NonFileSystemReferenceError(string projectName, string schema)
        {
            ProjectName = projectName;
            Schema = schema;
        }

        /// <summary>
        /// Name of the project reference
        /// </summary>
        [Key("projectName")]
        public string ProjectName { get; }

        /// <summary>
        /// Invalid schema (can be NuGet or github etc...)
        /// </summary>
        [Key("schema")]
        public string Schema { get; }

        /// <summary>
        /// Check if error contains any content message, most commonly used if Error is used as dictionary item for grouping
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <inheritdoc />
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            // The placeholders are replaced literally and case-sensitively. A template that spells
            // them differently, such as "{ProjectName}", is left untouched. Replacement runs in
            // order, so a project name that itself contains "{schema}" would also have that text
            // replaced by the second call.
            return message
                .Replace("{projectName}", ProjectName)
                .Replace("{schema}", Schema);
        }

        /// <inheritdoc />
        public override int GetHashCode()
            => new HashCode(base.GetHashCode()).Add(ProjectName).Add(Schema);

        #region IEquatable implementation

        /// <inheritdoc/>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is NonFileSystemReferenceError error && ProjectName.OrdinalEquals(error.ProjectName) && Schema.OrdinalEquals(error.Schema);
        #endregion

        #region ComputeHash

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // The order is base, ProjectName, Schema, matching GetHashCode. Both are hashed
            // case-sensitively, as Equals compares them ordinally.
            HashCodeComputer ret = base.ComputeHash(computer);

            ret = ret.Add(ProjectName);
            return ret.Add(Schema);
        }
        #endregion
    }
}
