/*
 * Holds the remote project id whose name is requested, keyed remoteProjectId in both formats.
 */
using System;
using Newtonsoft.Json;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class GetRemoteProjectNameParams
    {
        [Key("remoteProjectId")]
        [JsonProperty("remoteProjectId")]
        public Guid RemoteProjectId { get; set; }
    }
}
