/*
 * Immutable tally of issues at one level for one scan result. All three values are fixed by the
 * constructor and serialized under lowercase keys.
 */
using System;
using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Common;

namespace Messages.DataContracts.Issue
{
    [MessagePackObject]
    public sealed class IssueStatisticByLevel : DeltaBase
    {
        public IssueStatisticByLevel(Guid scanResultId, IssueLevel level, long count)
        {
            ScanResultId = scanResultId;
            Level = level;
            Count = count;
        }

        [Key("scanResultId")]
        public Guid ScanResultId { get; }

        [Key("level")]
        public IssueLevel Level { get; }

        [Key("count")]
        public long Count { get; }
    }
}
