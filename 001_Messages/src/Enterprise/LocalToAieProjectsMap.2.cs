/*
 * Records a mapping from a local project to a remote project, when it was made, and how statuses
 * are to be synchronized.
 */
using System;
using Newtonsoft.Json;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class LocalToAieProjectsMap
    {
        [Key("localProjectId")]
        public Guid LocalProjectId { get; set; }

        [Key("aieProjectId")]
        public Guid AieProjectId { get; set; }

        [Key("mappedDateTime")]
        public DateTimeOffset MappedDateTime { get; set; }

        /// <summary>
        /// JsonIgnore keeps this property and ShouldSynchronizeStatuses out of JSON, while
        /// MessagePack still carries both under their keys.
        /// </summary>
        [Key("synchronizationType")]
        [JsonIgnore]
        public StatusesSynchronizationType SynchronizationType { get; set; }

        [Key("shouldSynchronizeStatuses")]
        [JsonIgnore]
        public bool ShouldSynchronizeStatuses { get; set; }
    }
}
