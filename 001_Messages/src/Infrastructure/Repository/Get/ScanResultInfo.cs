/*
 * Pairs a scan result id with its project id as an immutable MessagePack array, with the scan
 * result at index 0 and the project at index 1.
 */
using System;
using MessagePack;

namespace Messages.Infrastructure.Repository.Get
{
    [MessagePackObject]
    public sealed class ScanResultInfo
    {
        [SerializationConstructor]
        public ScanResultInfo(Guid scanResultId, Guid projectId)
        {
            ScanResultId = scanResultId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }
}
