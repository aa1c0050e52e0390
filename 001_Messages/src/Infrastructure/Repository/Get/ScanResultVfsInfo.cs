/*
 * Pairs a scan result id with its project id as an immutable two-element MessagePack array. The
 * properties are get-only, so reading goes through the marked constructor.
 */
using System;
using MessagePack;

namespace Messages.Infrastructure.Repository.Get
{
    [MessagePackObject]
    public sealed class ScanResultVfsInfo
    {
        [SerializationConstructor]
        public ScanResultVfsInfo(Guid scanResultId, Guid projectId)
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
