/*
 * Pairs one issue with its project id in an immutable object. It carries no MessagePack
 * attributes, unlike most of its neighbours.
 */
using MessagePack;
using Messages.DataContracts.Issue;
using System;

namespace Messages.Infrastructure.Repository.Add
{
    public sealed class AddIssueInfo  
    {
        public AddIssueInfo(IssueBase issue, Guid projectId)
        {
            Issue = issue;
            ProjectId = projectId;
        }

        public IssueBase Issue { get; }

        public Guid ProjectId { get; }
    }
}
