/*
 * Holds a remote project's name, keyed "name" in both MessagePack and Json.NET.
 */
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class RemoteProjectName
    {
        [Key("name")]
        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name { get; set; }
    }
}
