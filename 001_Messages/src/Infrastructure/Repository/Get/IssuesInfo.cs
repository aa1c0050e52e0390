/*
 * Pairs a scan result id with its project id as an immutable MessagePack array. The marked
 * constructor rebuilds it, since the properties have no setters.
 */
using System;
using MessagePack;

namespace Messages.Infrastructure.Repository.Get
{
    [MessagePackObject]
    public sealed class IssuesInfo
    {
        [SerializationConstructor]
        public IssuesInfo(Guid scanResultId, Guid projectId)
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
