/*
 * Pairs a scan settings object with its project id in an immutable two-element MessagePack array.
 * The marked constructor rebuilds it on read.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings;
using System;

namespace Messages.Infrastructure.Repository.Add
{
    [MessagePackObject]
    public sealed class AddScanSettingsInfo
    {
        [SerializationConstructor]
        public AddScanSettingsInfo(ScanSettings scanSettings, Guid projectId)
        {
            ScanSettings = scanSettings;
            ProjectId = projectId;
        }

        [Key(0)]
        public ScanSettings ScanSettings { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }
}
