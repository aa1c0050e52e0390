/*
 * Describes a local project path and id along with the Aie project, branch and scan result ids for
 * a pull, plus a flag saying whether the remote project is disposable. MessagePack keys and
 * Json.NET names match.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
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
        /// This member and ScanResultId are nullable, so a missing value is sent as nil in
        /// MessagePack and null in JSON rather than as Guid.Empty.
        /// </summary>
        [JsonProperty("aieBranchId")]
        [Key("aieBranchId")]
        public Guid? AieBranchId { get; set; }
        
        [JsonProperty("scanResultId")]
        [Key("scanResultId")]
        public Guid? ScanResultId { get; set; }
        
        [JsonProperty("isRemoteProjectDisposable")]
        [Key("isRemoteProjectDisposable")]
        public bool IsRemoteProjectDisposable { get; set; }
    }
}
