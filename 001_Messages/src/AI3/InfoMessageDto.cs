/*
 * Immutable MessagePack message with a level, a numeric code and text content at keys 0 to 2; JSON
 * writes the level as its enum name through the string enum converter.
 */
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.AI3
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

        [Key(0)]
        [JsonConverter(typeof(StringEnumConverter))]
        public InfoLevel Level { get; }

        [Key(1)]
        public int Code { get; }

        [Key(2)]
        public string Content { get; }
    }
}
