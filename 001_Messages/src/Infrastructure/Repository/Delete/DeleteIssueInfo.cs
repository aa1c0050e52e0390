/*
 * Names one issue and its project by id. The same constructor serves Json.NET and MessagePack, and
 * the keys are 0 for the issue and 1 for the project.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Infrastructure.Repository.Delete
{
    [MessagePackObject]
    public sealed class DeleteIssueInfo
    {
        [JsonConstructor]
        [SerializationConstructor]
        public DeleteIssueInfo(Guid issueId, Guid projectId)
        {
            IssueId = issueId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid IssueId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }
}
