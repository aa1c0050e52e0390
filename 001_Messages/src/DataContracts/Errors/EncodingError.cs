/*
 * Error holding a message and the name of the current encoding, both compared ordinally with case
 * kept. Unlike most errors here, it uses integer MessagePack keys, so it is written as an array
 * with Message at index 0 and CurrentEncoding at index 1.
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
    public sealed class EncodingError : ErrorBase, System.IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public EncodingError(string message, string currentEncoding)
        {
            Message = message;
            CurrentEncoding = currentEncoding;
        }

        /// <summary>
        /// Changing the integer keys or their order breaks reading MessagePack data that was
        /// written earlier.
        /// </summary>
        [JsonProperty("message")]
        [Key(0)]
        public string Message { get; }

        [JsonProperty("currentEncoding")]
        [Key(1)]
        public string CurrentEncoding { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;
        
        /// <summary>
        /// Both strings feed the hash in the same order as in ComputeHash: Message first, then
        /// CurrentEncoding.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            hashCode = hashCode.AddText(Message);
            return hashCode.AddText(CurrentEncoding);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Text that differs only in case counts as a different error.
            return other is EncodingError encodingError
                   && Message.OrdinalEquals(encodingError.Message)
                   && CurrentEncoding.OrdinalEquals(encodingError.CurrentEncoding);
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var baseComputer = base.ComputeHash(computer);
            baseComputer = baseComputer.Add(Message);
            return baseComputer.Add(CurrentEncoding);
        }
    }
}
