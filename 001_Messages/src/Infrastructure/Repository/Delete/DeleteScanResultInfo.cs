/*
 * Identifies a scan result and its project for deletion. Json.NET and MessagePack both go through
 * the same constructor.
 */
using MessagePack;
using Newtonsoft.Json;
using System;

namespace Messages.Infrastructure.Repository.Delete
{
    [MessagePackObject]
    public sealed class DeleteScanResultInfo
    {
        [JsonConstructor]
        [SerializationConstructor]
        public DeleteScanResultInfo(Guid scanResultId, Guid projectId, bool deleteGroup = false)
        {
            ScanResultId = scanResultId;
            ProjectId = projectId;
            DeleteGroup = deleteGroup;
        }

        [Key(0)] 
        public Guid ScanResultId { get; }
        
        [Key(1)] 
        public Guid ProjectId { get; }
        
        [Key(2)]
        public bool DeleteGroup { get; }
    }
}
