/*
 * Bundles what an incremental scan is started with: the new scan result, the previous result's id,
 * the scan settings and the start settings. They are written as a four-element MessagePack array.
 */
using System;
using MessagePack;
using Messages.DataContracts;
using Messages.DataContracts.ScanSettings;
using Messages.Infrastructure.Scan.Settings;

namespace Messages.Infrastructure.Scan
{
    [MessagePackObject]
    public sealed class StartIncrementalScanInfo
    {
        /// <summary>
        /// The properties are get-only, so MessagePack fills them through this constructor when
        /// reading.
        /// </summary>
        [SerializationConstructor]
        public StartIncrementalScanInfo(ScanResult scanResult, Guid previousScanResultId, ScanSettings settings,
            ScanStartSettings startSettings)
        {
            ScanResult = scanResult;
            PreviousScanResultId = previousScanResultId;
            Settings = settings;
            StartSettings = startSettings;
        }
        [Key(0)]
        public ScanResult ScanResult { get; }

        [Key(1)]
        public Guid PreviousScanResultId { get; }
        
        [Key(2)]
        public ScanSettings Settings { get; }
        
        [Key(3)]
        public ScanStartSettings StartSettings { get; }
    }
}
