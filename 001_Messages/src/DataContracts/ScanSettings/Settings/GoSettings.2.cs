/*
 * Go scan settings: the analysis-method flags and custom parameters, with the entry-point method
 * switched on for new instances.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class GoSettings : ICoreSettings, IBaseScanSettings
    {
        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
