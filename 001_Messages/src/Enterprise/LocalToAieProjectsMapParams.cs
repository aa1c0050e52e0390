/*
 * Flattens one project link and one branch link into a single message, along with the statuses
 * synchronization settings. Its key "statusesSynchronizationType" differs from the
 * "synchronizationType" key used by LocalToAieProjectsMap.
 */
using System;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class LocalToAieProjectsMapParams
    {
        [Key("localProjectId")]
        public Guid LocalProjectId { get; set; }
        [Key("aieProjectId")]
        public Guid AieProjectId { get; set; }
        [Key("localBranchId")]
        public Guid LocalBranchId { get; set; }
        [Key("aieBranchId")]
        public Guid AieBranchId { get; set; }
        [Key("statusesSynchronizationType")]
        public StatusesSynchronizationType StatusesSynchronizationType { get; set; }
        [Key("shouldSynchronizeStatuses")]
        public bool ShouldSynchronizeStatuses { get; set; }
    }
}
