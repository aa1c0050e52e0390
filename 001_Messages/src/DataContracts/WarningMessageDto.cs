/*
 * Warning made of a type, a message and integer parameters. MessagePack uses keys 0 to 2, while
 * JSON uses the names WarningType, WarningMessage and WarningParameters.
 */
using MessagePack;
using Messages.Infrascture.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class WarningMessageDto
    {
        /// <summary>
        /// Parameters keeps the given sequence without copying, so a lazily evaluated enumerable is
        /// enumerated again each time it is serialized.
        /// </summary>
        [SerializationConstructor, JsonConstructor]
        public WarningMessageDto(
            string type,
            string message,
            IEnumerable<int> parameters)
        {
            Type = type;
            Message = message;
            Parameters = parameters;
        }

        /// <summary>
        /// Warning message type.
        /// </summary>
        [Key(0)]
        [JsonProperty("WarningType")]
        public string Type { get; }

        /// <summary>
        /// Warning message
        /// </summary>
        [Key(1)]
        [JsonProperty("WarningMessage")]
        public string Message { get; }

        /// <summary>
        /// Warning message parameters
        /// </summary>
        [Key(2)]
        [JsonProperty("WarningParameters")]
        public IEnumerable<int> Parameters { get; }
    }
}
