/*
 * Identifies a local project and a remote project by id for a statuses sync conflict check, using
 * the same camelCase keys in MessagePack and Json.NET.
 */
using System;
using Newtonsoft.Json;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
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
