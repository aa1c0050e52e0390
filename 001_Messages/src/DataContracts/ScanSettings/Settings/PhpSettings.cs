/*
 * PHP scan settings: dependency download, the analysis-method flags with entry-point analysis on
 * by default, and custom parameters.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class PhpSettings : ICoreSettings, IBaseScanSettings
    {
        [Key("downloadDependencies")]
        public bool DownloadDependencies { get; set; }

        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
