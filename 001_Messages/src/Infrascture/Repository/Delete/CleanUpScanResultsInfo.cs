/*
 * Carries a project id and a MaxScanResultsCount; JSON and MessagePack both build it through the
 * one marked constructor.
 */
using System;
using MessagePack;

namespace Messages.Infrascture.Repository.Delete
{
    [MessagePackObject]
    public class CleanUpScanResultsInfo
    {
        [Newtonsoft.Json.JsonConstructor]
        [SerializationConstructor]
        public CleanUpScanResultsInfo(int maxScanResultsCount, Guid projectId)
        {
            MaxScanResultsCount = maxScanResultsCount;
            ProjectId = projectId;
        }

        /// <summary>
        /// No range check is made, so zero or negative counts are passed on as given.
        /// </summary>
        [Key(0)]
        public int MaxScanResultsCount { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }
}
