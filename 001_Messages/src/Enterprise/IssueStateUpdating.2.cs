/*
 * Sets the approval state of one issue within a project, with a comment, using camelCase
 * MessagePack keys.
 */
using System;
using AI.Domain.UpdateIssue;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class IssueStateUpdating
    {
        [Key("projectId")]
        public Guid ProjectId { get; set; }

        [Key("issueId")]
        public Guid IssueId { get; set; }

        [Key("state")]
        public IssueApprovalState State { get; set; }

        [Key("comment")]
        public string Comment { get; set; }
    }
}
