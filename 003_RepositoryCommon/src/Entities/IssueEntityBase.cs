/*
 * Guid-keyed issue payload that keeps its scan result, issue type, approval state, level and
 * nullable ObsoleteInScanResultId as fields outside the Data payload.
 */
using System;
using AI.Domain.Issue;
using Repository.Common.Entities.Abstract;
using Messages.DataContracts.Enums;

namespace Repository.Common.Entities
{
    public class IssueEntityBase<T>: InternalEntity<Guid, T>
    {
        public Guid ScanResultId { get; set; }
        public IssueType IssueType { get; set; }
        public IssueApprovalState ApprovalState { get; set; }
        public Guid? ObsoleteInScanResultId { get; set; }
        public IssueLevel Level { get; set; }
    }
}
