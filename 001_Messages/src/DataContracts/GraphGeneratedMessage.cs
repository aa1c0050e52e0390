/*
 * Wraps the path of a generated graph; both MessagePack and Json.NET build it through the one
 * constructor, and nameof makes both keys "GraphPath".
 */
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class GraphGeneratedMessage
    {
        [SerializationConstructor]
        [JsonConstructor]
        public GraphGeneratedMessage(string graphPath)
        {
            GraphPath = graphPath;
        }

        [Key(nameof(GraphPath))]
        [JsonProperty(nameof(GraphPath))]
        public string GraphPath { get; set; }
    }
}
