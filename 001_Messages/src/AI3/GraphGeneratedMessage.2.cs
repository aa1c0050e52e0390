using MessagePack;
using Newtonsoft.Json;

namespace Messages.AI3;

/// <summary>
/// Uses string keys, unlike the integer-keyed DTOs in this namespace.
/// </summary>
[MessagePackObject]
public class GraphGeneratedMessage
{
    /// <param name="graphPath">Path of the generated graph</param>
    [SerializationConstructor, JsonConstructor]
    public GraphGeneratedMessage(string graphPath)
    {
        GraphPath = graphPath;
    }

    /// <summary>
    /// Gets the path of the generated graph
    /// </summary>
    [Key("GraphPath")]
    [JsonProperty("GraphPath")]
    public string GraphPath { get; set; }
}
