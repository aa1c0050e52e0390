/*
 * Maps an AssistantTip to a flat row and back. FromObject copies the tip's fields, adds the owning
 * branch id and turns each issue into an AssistantTipIssueEntity. ToObject rebuilds the tip from
 * those fields and issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Messages.DataContracts.AssistantTips;

namespace Repository.LiteDB.Entities
{
    /// <summary>
    /// One assistant tip of one branch, stored as plain columns.
    /// </summary>
    public sealed class AssistantTipEntity
    {
        public Guid Id { get; set; }
        /// <summary>
        /// BranchId is the only link between a tip and its branch, and LiteAssistantTipsStorage
        /// filters its reads and deletes on it.
        /// </summary>
        public Guid BranchId { get; set; }
        public AssistantTipType Type { get; set; }
        public AssistantTipState State { get; set; }
        public string Metadata { get; set; }
        public int UniqueIssuesCount { get; set; }
        public List<AssistantTipIssueEntity> Issues { get; set; }

        public AssistantTip ToObject()
        {
            // Issues must not be null when this runs.
            var issues = Issues.Select(p => new AssistantTipIssue(p.IssueHash) { Status = p.Status });
            return new AssistantTip(Id, Type, Metadata, issues)
            {
                State = State,
                UniqueIssuesCount = UniqueIssuesCount
            };
        }

        public static AssistantTipEntity FromObject(AssistantTip data, Guid branchId)
        {
            return new AssistantTipEntity
            {
                Id = data.Id,
                BranchId = branchId,
                Type = data.Type,
                State = data.State,
                Metadata = data.Metadata,
                UniqueIssuesCount = data.UniqueIssuesCount,
                Issues = data.Issues.Select(p => new AssistantTipIssueEntity { IssueHash = p.IssueHash, Status = p.Status }).ToList()
            };
        }
    }

    public sealed class AssistantTipIssueEntity
    {
        public string IssueHash { get; set; }
        public AssistantTipIssueStatus Status { get; set; }
    }
}
