/*
 * Sets one issue's IssueApprovalState within a project, with a comment string. IssuesStateUpdating
 * carries the same data for many issues at once.
 */
using System;
using Messages.DataContracts.Enums;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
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
