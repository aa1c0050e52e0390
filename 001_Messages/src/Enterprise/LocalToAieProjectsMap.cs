/*
 * Links a local project to an Aie project, records when the link was made as a DateTimeOffset, and
 * holds the per-branch links as LocalToAieBranchesMap items.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class LocalToAieProjectsMap
    {
        [Key("localProjectId")]
        public Guid LocalProjectId { get; set; }
        [Key("aieProjectId")]
        public Guid AieProjectId { get; set; }
        [Key("mappedDateTime")]
        public DateTimeOffset MappedDateTime { get; set; }
        [Key("branchesMap")]
        public ICollection<LocalToAieBranchesMap> BranchesMap { get; set; }
        
        /// <summary>
        /// JsonIgnore keeps this member and ShouldSynchronizeStatuses out of Json.NET output, while
        /// MessagePack still writes both.
        /// </summary>
        [Key("synchronizationType")]
        [JsonIgnore]
        public StatusesSynchronizationType SynchronizationType { get; set; }
        
        [Key("shouldSynchronizeStatuses")]
        [JsonIgnore]
        public bool ShouldSynchronizeStatuses { get; set; }
    }
}
