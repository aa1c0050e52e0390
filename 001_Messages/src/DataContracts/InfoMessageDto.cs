/*
 * Serializable informational message carrying a level, a numeric code and text, with no equality
 * of its own.
 */
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Messages.DataContracts.Enums;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public sealed class InfoMessageDto
    {
        [SerializationConstructor]
        public InfoMessageDto(InfoLevel level, int code, string content)
        {
            Level = level;
            Code = code;
            Content = content;
        }

        /// <summary>
        /// In JSON the level is written as the enum member name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [Key(0)]
        public InfoLevel Level { get; }

        [Key(1)]
        public int Code { get; }

        [Key(2)]
        public string Content { get; }
    }
}
