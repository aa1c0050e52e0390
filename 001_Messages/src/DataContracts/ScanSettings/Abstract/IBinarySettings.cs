using MessagePack;
using Messages.DataContracts.ScanSettings;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// Union tag 0 resolves to ScanSettings, the single concrete type behind every settings
    /// interface.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface IBinarySettings : ISourceScanSettings
    {
        /// <summary>
        /// Enable issue scan for binaries
        /// </summary>
        bool IsUseIssueScan { get; set; }

        /// <summary>
        /// Enable taint scan for binaries
        /// </summary>
        bool IsUseTaintScan { get; set; }

        /// <summary>
        /// Enable rule matching scan for binaries
        /// </summary>
        bool IsUsePatternmatchingScan { get; set; }
    }
}
