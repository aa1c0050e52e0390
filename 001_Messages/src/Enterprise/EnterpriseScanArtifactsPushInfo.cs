/*
 * Pairs a local project Guid with its Aie project Guid, using the same names for MessagePack keys
 * and Json.NET properties.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class EnterpriseScanArtifactsPushInfo
    {
        [JsonProperty("localProjectId")]
        [Key("localProjectId")]
        public Guid LocalProjectId { get; set; }
        
        [JsonProperty("aieProjectId")]
        [Key("aieProjectId")]
        public Guid AieProjectId { get; set; }
    }
}
