/*
 * Carries the same local and remote project Guids as the scan-artifacts conflict check, under
 * identical MessagePack keys and Json.NET property names.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class EnterpriseCheckForStatusesSyncConflictsParams
    {
        [Key("localProjectId")]
        [JsonProperty("localProjectId")]
        public Guid LocalProjectId { get; set; }
        
        [Key("remoteProjectId")]
        [JsonProperty("remoteProjectId")]
        public Guid RemoteProjectId { get; set; }
    }
}
