/*
 * Pairs a scan result with its settings in an immutable two-element MessagePack array.
 * ScanSettings here resolves through the OldScanSettings import, not the ScanSettings namespace
 * used by the repository messages.
 */
using MessagePack;
using Messages.DataContracts;
using Messages.DataContracts.OldScanSettings;

namespace Messages.Infrastructure.Queue
{
    [MessagePackObject]
    public sealed class EnqueueScanInfo
    {
        [SerializationConstructor]
        public EnqueueScanInfo(ScanResult scanResult, ScanSettings settings)
        {
            ScanResult = scanResult;
            Settings = settings;
        }

        [Key(0)]
        public ScanResult ScanResult { get; }

        [Key(1)]
        public ScanSettings Settings { get; }
    }
}
