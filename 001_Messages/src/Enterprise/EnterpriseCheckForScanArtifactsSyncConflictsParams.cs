/*
 * Identifies a local and a remote project by Guid, with the same camel-case names for MessagePack
 * keys and Json.NET properties, just as the statuses conflict check does.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class EnterpriseCheckForScanArtifactsSyncConflictsParams
    {
        [Key("localProjectId")]
        [JsonProperty("localProjectId")]
        public Guid LocalProjectId { get; set; }
        
        [Key("remoteProjectId")]
        [JsonProperty("remoteProjectId")]
        public Guid RemoteProjectId { get; set; }
    }
}
