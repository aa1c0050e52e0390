/*
 * Asks for a project's scan results to be cut down to a maximum count. Both Json.NET and
 * MessagePack rebuild it through the one constructor, which stores the count without a range
 * check.
 */
using MessagePack;
using Newtonsoft.Json;
using System;

namespace Messages.Infrastructure.Repository.Delete
{
    [MessagePackObject]
    public class CleanUpScanResultsInfo
    {
        [JsonConstructor]
        [SerializationConstructor]
        public CleanUpScanResultsInfo(int maxScanResultsCount, Guid projectId)
        {
            MaxScanResultsCount = maxScanResultsCount;
            ProjectId = projectId;
        }

        [Key(0)]
        public int MaxScanResultsCount { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }
}
