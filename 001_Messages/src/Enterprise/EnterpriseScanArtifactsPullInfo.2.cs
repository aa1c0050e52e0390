/*
 * Carries a project path, a local project id, a remote project id, an optional scan result id and
 * a disposable flag. Each field has the same camelCase name in MessagePack and Json.NET.
 */
using System;
using Newtonsoft.Json;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class EnterpriseScanArtifactsPullInfo
    {
        [JsonProperty("projectPath")]
        [Key("projectPath")]
        public string ProjectPath { get; set; }

        [JsonProperty("localProjectId")]
        [Key("localProjectId")]
        public Guid LocalProjectId { get; set; }

        [JsonProperty("aieProjectId")]
        [Key("aieProjectId")]
        public Guid AieProjectId { get; set; }

        /// <summary>
        /// Nullable, so the message can be sent with no scan result id at all.
        /// </summary>
        [JsonProperty("scanResultId")]
        [Key("scanResultId")]
        public Guid? ScanResultId { get; set; }

        [JsonProperty("isRemoteProjectDisposable")]
        [Key("isRemoteProjectDisposable")]
        public bool IsRemoteProjectDisposable { get; set; }
    }
}
