/*
 * Reports, for a scan result, the previous result it was compared with and a boolean outcome. It
 * is serialized as an immutable three-element MessagePack array and rebuilt through the marked
 * constructor.
 */
using System;
using MessagePack;

namespace Messages.Infrastructure.Scan
{
    [MessagePackObject]
    public sealed class IncrementalScanCheckInfo
    {
        [SerializationConstructor]
        public IncrementalScanCheckInfo(Guid scanResultId, Guid previousScanResultId, bool isCheckSuccess)
        {
            ScanResultId = scanResultId;
            PreviousScanResultId = previousScanResultId;
            IsCheckSuccess = isCheckSuccess;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public Guid PreviousScanResultId { get; }

        [Key(2)]
        public bool IsCheckSuccess { get; }
    }
}
