using MessagePack;
using Messages.DataContracts.ScanSettings;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// Engine toggles for PmTaint; GetTaintLanguages and GetPatternLanguages pick the language sets
    /// each engine covers.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface IPmTaintSettings : ISourceScanSettings
    {
        /// <summary>
        /// Scan with PatternMatching engine
        /// </summary>
        bool UsePmAnalysis { get; set; }

        /// <summary>
        /// Scan with Taint engine
        /// </summary>
        bool UseTaintAnalysis { get; set; }

        /// <summary>
        /// Scans with PatternMatching engine with custom rules from the site
        /// </summary>
        bool UseCustomPmRules { get; set; }
    }
}
