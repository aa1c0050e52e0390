/*
 * Carries a scan result, the settings it ran with and the owning project id as a three-element
 * MessagePack array. The properties are get-only, so readers rebuild the object through the marked
 * constructor.
 */
using System;
using MessagePack;
using Messages.DataContracts;
using Messages.DataContracts.ScanSettings;

namespace Messages.Infrastructure.Repository.Add
{
    [MessagePackObject]
    public sealed class AddScanResultInfo
    {
        [SerializationConstructor]
        public AddScanResultInfo(ScanResult scanResult, ScanSettings settings, Guid projectId)
        {
            ScanResult = scanResult;
            Settings = settings;
            ProjectId = projectId;
        }

        [Key(0)]
        public ScanResult ScanResult { get; }

        [Key(1)]
        public ScanSettings Settings { get; }

        [Key(2)]
        public Guid ProjectId { get; }
    }
}
