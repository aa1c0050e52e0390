/*
 * Immutable MessagePack message that holds a node add type, an initial file and a content
 * directory. The constructor sets all three getter-only properties, and the integer keys fix their
 * order on the wire.
 */
using MessagePack;
using Messages.AI3.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.AI3;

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
    /// StringEnumConverter makes JSON write the add type as its member name instead of its number.
    /// </summary>
    [Key(0)]
    [JsonConverter(typeof(StringEnumConverter))]
    public NodeDtoAddType NodeAddType { get; }

    [Key(1)]
    public string InitialFile { get; }

    [Key(2)]
    public string ContentDirectory { get; }
}
