/*
 * Pairs a project id with a scan result id. The MessagePack keys start at 1, not 0, so peers must
 * use these same indices.
 */
using MessagePack;
using System;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public sealed class ChangingIssuesStatesInfo
    {
        [SerializationConstructor]
        public ChangingIssuesStatesInfo(Guid projectId, Guid scanResultId)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
        }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Guid ScanResultId { get; }
    }
}
