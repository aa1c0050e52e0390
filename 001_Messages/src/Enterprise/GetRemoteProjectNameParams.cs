/*
 * Carries a remote project's Guid, named "remoteProjectId" in both MessagePack and JSON.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class GetRemoteProjectNameParams
    {
        [Key("remoteProjectId")]
        [JsonProperty("remoteProjectId")]
        public Guid RemoteProjectId { get; set; }
    }
}
