/*
 * Sets approval states for several issues of one project, with one comment shared by all of them.
 */
using System;
using System.Collections.Generic;
using AI.Domain.UpdateIssue;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class IssuesStateUpdating
    {
        [Key("projectId")]
        public Guid ProjectId { get; set; }

        /// <summary>
        /// Keyed by issue id, so each issue appears at most once.
        /// </summary>
        [Key("issues")]
        public Dictionary<Guid, IssueApprovalState> Issues { get; set; }

        [Key("comment")]
        public string Comment { get; set; }
    }
}
