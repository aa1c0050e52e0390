/*
 * Pairs a scan settings id with its project id as an immutable MessagePack array. The properties
 * are get-only, so reading goes through the marked constructor.
 */
using System;
using MessagePack;

namespace Messages.Infrastructure.Repository.Get
{
    [MessagePackObject]
    public sealed class ScanSettingsInfo
    {
        [SerializationConstructor]
        public ScanSettingsInfo(Guid scanSettingsId, Guid projectId)
        {
            ScanSettingsId = scanSettingsId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanSettingsId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }
}
