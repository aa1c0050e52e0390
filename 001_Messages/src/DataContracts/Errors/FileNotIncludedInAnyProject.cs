/*
 * Error naming a file that no project includes. Its one field, FileName, drives equality and both
 * hash methods and is compared ignoring case. It is serialized as "filename" in MessagePack and as
 * "Filename" in JSON.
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
    public sealed class FileNotIncludedInAnyProject : ErrorBase, System.IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public FileNotIncludedInAnyProject(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// The two formats spell this key with different casing; keep both as they are so existing
        /// payloads can still be read.
        /// </summary>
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
            return other is FileNotIncludedInAnyProject fileNotIncludedInAnyProject
                   && FileName.OrdinalIgnoreCaseEquals(fileNotIncludedInAnyProject.FileName);
        }

        /// <summary>
        /// Adds the base contribution first and then FileName, the same order that GetHashCode
        /// uses.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(FileName, true);
        }
    }
}
