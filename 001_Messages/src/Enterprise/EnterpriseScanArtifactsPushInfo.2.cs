/*
 * Pairs a local project id with a remote project id under the same camelCase keys in MessagePack
 * and Json.NET.
 */
using System;
using Newtonsoft.Json;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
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
