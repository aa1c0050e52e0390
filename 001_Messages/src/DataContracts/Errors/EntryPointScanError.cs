/*
 * Error naming the file whose entry-point scan failed. Equals and GetHashCode both compare the
 * file name ignoring case, so names that differ only in letter case count as one error.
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
    public sealed class EntryPointScanError : ErrorBase, System.IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public EntryPointScanError(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// There is no JsonProperty attribute here, so JSON uses the property name FileName while
        /// MessagePack uses fileName.
        /// </summary>
        [Key("fileName")]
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
            // Example: "Main.cs" and "MAIN.CS" produce equal errors.
            return other is EntryPointScanError epError
                   && FileName.OrdinalIgnoreCaseEquals(epError.FileName);
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(FileName, true);
        }
    }
}
