/*
 * Error that carries a single file name, FileName, and has no message template of its own.
 * Equality and GetHashCode both compare that name ignoring case, so errors that are equal by
 * Equals also share a hash code.
 */
using AI.Common;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public sealed class FileOperationError : ErrorBase, System.IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public FileOperationError(string fileName)
        {
            FileName = fileName;
        }

        [Key("filename")]
        [JsonProperty("Filename")]
        public string FileName { get; set; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;
        
        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            return hashCode.AddText(FileName, System.StringComparer.OrdinalIgnoreCase);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Only another FileOperationError can match; an error of a different class with the
            // same file name does not.
            return other is FileOperationError fileNotIncludedInAnyProject
                   && FileName.OrdinalIgnoreCaseEquals(fileNotIncludedInAnyProject.FileName);
        }

        /// <summary>
        /// Uses the same order as GetHashCode: base values first, then FileName.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(FileName, true);
        }
    }
}
