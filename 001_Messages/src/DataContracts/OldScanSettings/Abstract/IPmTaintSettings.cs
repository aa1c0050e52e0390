/*
 * Adds three switches for PmTaint analysis and custom PmTaint rules to the source and common
 * settings.
 */
using MessagePack;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface IPmTaintSettings : ISourceScanSettings, ICommonSettings
    {
        bool UsePmAnalysis { get; set; }

        bool UseTaintAnalysis { get; set; }

        bool UseCustomPmRules { get; set; }
    }
}
