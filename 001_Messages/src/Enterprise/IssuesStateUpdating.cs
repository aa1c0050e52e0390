/*
 * Maps issue Guids to their target IssueApprovalState within one project, with a single Comment
 * for the whole message; as dictionary keys, each Guid appears at most once.
 */
using System;
using System.Collections.Generic;
using Messages.DataContracts.Enums;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class IssuesStateUpdating
    {
        [Key("projectId")]
        public Guid ProjectId { get; set; }

        [Key("issues")]
        public Dictionary<Guid, IssueApprovalState> Issues { get; set; }

        [Key("comment")]
        public string Comment { get; set; }
    }
}
