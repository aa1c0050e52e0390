/*
 * Batches issue updates for one project and scan result into a single message. Both the JSON and
 * MessagePack serializers build it through the constructor, and all properties stay settable.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Issue
{
    [MessagePackObject]
    public class IssuesUpdatedData
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IssuesUpdatedData(Guid projectId, Guid scanResultId, IReadOnlyCollection<IssueUpdateData> issues)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
            Issues = issues;
        }

        [Key("projectId")]
        public Guid ProjectId { get; set; }

        [Key("scanResultId")]
        public Guid ScanResultId { get; set; }

        [Key("issues")]
        public IReadOnlyCollection<IssueUpdateData> Issues { get; set; }
    }
}
