/*
 * Carries a project name under the key name in both MessagePack and JSON.
 */
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class RemoteProjectName
    {
        [Key("name")]
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
