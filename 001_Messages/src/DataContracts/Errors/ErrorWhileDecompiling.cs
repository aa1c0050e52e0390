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
    /// This is an error code raised when there is an error while decompiling
    /// </summary>
    [MessagePackObject]
    public sealed class ErrorWhileDecompiling : ErrorBase, System.IEquatable<ErrorBase>
    {
        /// <summary>
        /// Error thrown when a file cannot be decompiled
        /// </summary>
        /// <param name="fileToDecompile">File name</param>
        [JsonConstructor]
        [SerializationConstructor]
        public ErrorWhileDecompiling(string fileToDecompile)
        {
            FileToDecompile = fileToDecompile;
        }

        /// <summary>
        /// File that needs to be decompiled
        /// </summary>
        [Key("fileToDecompile")]
        [JsonProperty("fileToDecompile")]
        public string FileToDecompile { get; set; }

        /// <summary>
        /// HasContent is true because the file name is this error's content.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;
        
        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            // Hashing ignores case to match Equals; a case-sensitive hash would put equal errors
            // in different buckets.
            return hashCode.AddText(FileToDecompile, System.StringComparer.OrdinalIgnoreCase);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Only the file is compared, ignoring case, so repeated failures on one file are
            // treated as one error.
            return other is ErrorWhileDecompiling fileError
                   && FileToDecompile.OrdinalIgnoreCaseEquals(fileError.FileToDecompile);
        }
        
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            // The true flag keeps the computed hash case-insensitive, the same as GetHashCode and
            // Equals.
            return base.ComputeHash(computer).Add(FileToDecompile, true);
        }
    }
}
