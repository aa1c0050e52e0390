/*
 * Carries one graph path; MessagePack and JSON both key it by the property name, so renaming the
 * property changes the wire format.
 */
using MessagePack;
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePackObject]
    public class GraphGeneratedMessage
    {
        [SerializationConstructor, JsonConstructor]
        public GraphGeneratedMessage(string graphPath)
        {
            GraphPath = graphPath;
        }

        [Key(nameof(GraphPath)), JsonProperty(nameof(GraphPath))]
        public string GraphPath { get; set; }
    }
}
