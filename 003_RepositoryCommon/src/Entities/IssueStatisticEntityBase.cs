/*
 * Flat statistics row that does not derive from InternalEntity and has no Data payload: it carries
 * its own Id, scan result, class, type, level, state, suppression flag and a long Count.
 */
using System;
using AI.Domain.Issue;
using Messages.DataContracts.Enums;

namespace Repository.Common.Entities
{
    public class IssueStatisticEntityBase
    {
        public Guid Id { get; set; }
        public Guid ScanResultId { get; set; }
        public IssueType Class { get; set; }
        public string Type { get; set; }
        public IssueLevel Level { get; set; }
        public IssueApprovalState State { get; set; }
        public bool IsSuppressed { get; set; }
        public long Count { get; set; }
    }
}
