using AI.Common;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// This is raised when an invalid file is not found. 
    /// </summary>
    [MessagePackObject]
    public sealed class FileNotFoundNetCoreError : ErrorBase, System.IEquatable<ErrorBase>
    {
        /// <summary>
        /// Error thrown when file is not found
        /// </summary>
        /// <param name="fileName">File name</param>
        [JsonConstructor]
        [SerializationConstructor]
        public FileNotFoundNetCoreError(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// File name file that cannot be found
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
            // The hash ignores case so it agrees with OrdinalIgnoreCaseEquals in Equals.
            return hashCode.AddText(FileName, System.StringComparer.OrdinalIgnoreCase);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // The same file name in different casing gives one equal error.
            return other is FileNotFoundNetCoreError fileNotFoundNetCoreError
                   && FileName.OrdinalIgnoreCaseEquals(fileNotFoundNetCoreError.FileName);
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // The true flag keeps this hash case-insensitive like the others.
            return base.ComputeHash(computer).Add(FileName, true);
        }
    }
}
