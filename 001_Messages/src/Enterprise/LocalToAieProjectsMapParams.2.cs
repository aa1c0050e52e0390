/*
 * A MessagePack request to map a local project to a remote project, carrying the statuses
 * synchronization type and a flag saying whether statuses should be synchronized.
 */
using System;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class LocalToAieProjectsMapParams
    {
        [Key("localProjectId")]
        public Guid LocalProjectId { get; set; }

        [Key("aieProjectId")]
        public Guid AieProjectId { get; set; }

        [Key("statusesSynchronizationType")]
        public StatusesSynchronizationType StatusesSynchronizationType { get; set; }

        [Key("shouldSynchronizeStatuses")]
        public bool ShouldSynchronizeStatuses { get; set; }
    }
}
