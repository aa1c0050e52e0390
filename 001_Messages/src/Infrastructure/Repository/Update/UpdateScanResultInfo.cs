/*
 * Pairs a scan result with its project id as an immutable two-element MessagePack array. The
 * marked constructor is how readers rebuild it, since the properties have no setters.
 */
using MessagePack;
using Messages.DataContracts;
using System;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public sealed class UpdateScanResultInfo
    {
        [SerializationConstructor]
        public UpdateScanResultInfo(ScanResult scanResult, Guid projectId)
        {
            ScanResult = scanResult;
            ProjectId = projectId;
        }

        [Key(0)] 
        public ScanResult ScanResult { get; }
        
        [Key(1)] 
        public Guid ProjectId { get; }
    }
}
