/*
 * Pairs a sequence of issues with a project id. The sequence is stored as passed, so a lazy query
 * runs only when a consumer enumerates Issues.
 */
using MessagePack;
using Messages.DataContracts.Issue;
using System;
using System.Collections.Generic;

namespace Messages.Infrastructure.Repository.Add
{
    public sealed class AddIssuesInfo
    {
        public AddIssuesInfo(IEnumerable<IssueBase> issues, Guid projectId)
        {
            Issues = issues;
            ProjectId = projectId;
        }

        public IEnumerable<IssueBase> Issues { get; }

        public Guid ProjectId { get; }
    }
}
