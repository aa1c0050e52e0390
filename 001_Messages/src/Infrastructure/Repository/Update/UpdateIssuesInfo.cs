/*
 * Carries a collection of issue updates together with the scan result and project they belong to,
 * as an immutable three-element MessagePack array.
 */
using MessagePack;
using Messages.DataContracts.Issue;
using System;
using System.Collections.Generic;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public sealed class UpdateIssuesInfo
    {
        [SerializationConstructor]
        public UpdateIssuesInfo(IReadOnlyCollection<IssueUpdateData> issues, Guid scanResultId, Guid projectId)
        {
            // The collection is stored by reference, so an empty or null collection passes through
            // unchanged.
            Issues = issues;
            ScanResultId = scanResultId;
            ProjectId = projectId;
        }

        [Key(0)]
        public IReadOnlyCollection<IssueUpdateData> Issues { get; }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public Guid ProjectId { get; }
    }
}
