/*
 * Links a LocalProjectId to an AieProjectId, recording when the link was made and how statuses are
 * synchronized across it.
 */
using System;
using Messages.Enterprise;

namespace Repository.Common.Entities
{
    public class LocalToAieProjectsMapEntityBase
    {
        public Guid LocalProjectId { get; set; }
        public Guid AieProjectId { get; set; }
        public DateTimeOffset MappedDateTime { get; set; }
        public StatusesSynchronizationType SynchronizationType { get; set; }
        public bool ShouldSynchronizeStatuses { get; set; }
    }
}
