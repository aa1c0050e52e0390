/*
 * Pairs a scan result id with its project id as an immutable two-element MessagePack array,
 * rebuilt through the marked constructor.
 */
using System;
using MessagePack;

namespace Messages.Infrastructure.Repository.Get
{
    [MessagePackObject]
    public sealed class ScanErrorsInfo
    {
        [SerializationConstructor]
        public ScanErrorsInfo(Guid scanResultId, Guid projectId)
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
