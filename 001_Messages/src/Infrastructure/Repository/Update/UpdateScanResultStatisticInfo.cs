/*
 * Carries a project id, a scan result id and a ScanResultStatistic as an immutable MessagePack
 * array. The properties are get-only, so readers rebuild the object through the marked
 * constructor.
 */
using MessagePack;
using Messages.DataContracts;
using System;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public sealed class UpdateScanResultStatisticInfo
    {
        [SerializationConstructor]
        public UpdateScanResultStatisticInfo(Guid projectId, Guid scanResultId, ScanResultStatistic statistic)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
            Statistic = statistic;
        }

        [Key(0)]
        public Guid ProjectId { get; }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public ScanResultStatistic Statistic { get; }
    }
}
