/*
 * Settings that switch on PM analysis, taint analysis and custom PM rules, plus the
 * analysis-method flags and custom parameters.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class PmTaintSettings : ICoreSettings, IBaseScanSettings
    {
        [Key("usePmAnalysis")]
        public bool UsePmAnalysis { get; set; }

        [Key("useTaintAnalysis")]
        public bool UseTaintAnalysis { get; set; }

        [Key("useCustomPmRules")]
        public bool UseCustomPmRules { get; set; }

        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        /// <summary>
        /// Starts true on new instances, unlike the other flags.
        /// </summary>
        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
