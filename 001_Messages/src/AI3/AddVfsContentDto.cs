/*
 * Immutable MessagePack message holding a node add type, an initial file and a content directory
 * at keys 0 to 2, filled only through the serialization constructor.
 */
using MessagePack;
using Messages.AI3.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.AI3
{
    [MessagePackObject]
    public sealed class AddVfsContentDto
    {
        [SerializationConstructor]
        public AddVfsContentDto(NodeDtoAddType nodeAddType, string initialFile, string contentDirectory)
        {
            NodeAddType = nodeAddType;
            InitialFile = initialFile;
            ContentDirectory = contentDirectory;
        }

        /// <summary>
        /// The string enum converter makes JSON carry the enum member's name instead of its number.
        /// </summary>
        [Key(0)]
        [JsonConverter(typeof(StringEnumConverter))]
        public NodeDtoAddType NodeAddType { get; }

        [Key(1)]
        public string InitialFile { get; }

        [Key(2)]
        public string ContentDirectory { get; }
    }
}
