/*
 * Carries a project id, a scan result id and a ScanProgress value as an immutable MessagePack
 * array at keys 0 to 2. Readers rebuild it through the marked constructor, since none of the
 * properties can be set afterwards.
 */
using System;
using Messages.DataContracts;
using MessagePack;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public sealed class UpdateScanProgressInfo
    {
        [SerializationConstructor]
        public UpdateScanProgressInfo(Guid projectId, Guid scanResultId, ScanProgress progress)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
            Progress = progress;
        }

        [Key(0)]
        public Guid ProjectId { get; }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public ScanProgress Progress { get; }
    }
}
