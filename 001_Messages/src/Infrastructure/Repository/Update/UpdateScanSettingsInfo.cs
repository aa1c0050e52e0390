/*
 * Pairs a scan settings object with its project id as an immutable MessagePack array, with the
 * settings at index 0 and the project at index 1.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings;
using System;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public sealed class UpdateScanSettingsInfo
    {
        [SerializationConstructor]
        public UpdateScanSettingsInfo(ScanSettings scanSettings, Guid projectId)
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
