/*
 * Bundles a scan result, its settings, a full-scan flag and start settings in an immutable
 * MessagePack array at keys 0 to 3.
 */
using MessagePack;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.ScanSettings.Settings;
using Messages.Infrastructure.Scan.Settings;
using Newtonsoft.Json;
using Utilities.Serialization.Json.Converters;

namespace Messages.Infrastructure.Scan
{
    [MessagePackObject]
    public sealed class StartScanInfo
    {
        /// <summary>
        /// There is only one public constructor and it has no SerializationConstructor mark, so the
        /// four properties are set only through this call.
        /// </summary>
        public StartScanInfo(ScanResult scanResult, ScanSettings settings, bool isFullScan, ScanStartSettings
            startSettings)
        {
            ScanResult = scanResult;
            Settings = settings;
            IsFullScan = isFullScan;
            StartSettings = startSettings;
        }

        [Key(0)]
        public ScanResult ScanResult { get; }

        /// <summary>
        /// Json.NET handles this property through the named converter; MessagePack ignores the
        /// attribute and uses key 1.
        /// </summary>
        [JsonConverter(typeof(AbstractionResolveConverter<ScanSettings>))]
        [Key(1)]
        public ScanSettings Settings { get; }

        [Key(2)]
        public bool IsFullScan { get; }
        
        [Key(3)]
        public ScanStartSettings StartSettings { get; }
    }
}
