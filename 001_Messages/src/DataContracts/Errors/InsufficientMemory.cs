/*
 * Error carrying one file name, which fills the {fileName} placeholder of its message template.
 * Compared ignoring case, the same name also decides equality and both hash codes.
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
    public sealed class InsufficientMemory : ErrorBase, System.IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public InsufficientMemory(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// The MessagePack key "filename" and the JSON name "Filename" differ from the template
        /// placeholder "{fileName}"; each of the three is matched separately.
        /// </summary>
        [Key("filename")]
        [JsonProperty("Filename")]
        public string FileName { get; set; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <summary>
        /// Example: "Out of memory on {fileName}" with FileName "big.bin" gives "Out of memory on
        /// big.bin"; the originalErrorMessage argument is not used.
        /// </summary>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            return message.Replace("{fileName}", FileName);
        }
        
        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());            
            return hashCode.AddText(FileName, System.StringComparer.OrdinalIgnoreCase);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Null or any other error type fails the type pattern, so the method returns false.
            return other is InsufficientMemory insufficientMemory
                   && FileName.OrdinalIgnoreCaseEquals(insufficientMemory.FileName);
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            return base.ComputeHash(computer).Add(FileName, true);
        }
    }
}
