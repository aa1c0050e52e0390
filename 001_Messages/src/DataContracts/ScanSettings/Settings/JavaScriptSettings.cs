/*
 * JavaScript scan settings with switches for dependency download, taint and JSA analysis, plus the
 * analysis-method flags.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class JavaScriptSettings : ICoreSettings, IBaseScanSettings
    {
        [Key("downloadDependencies")]
        public bool DownloadDependencies { get; set; }

        [Key("useTaintAnalysis")]
        public bool UseTaintAnalysis { get; set; }

        [Key("useJsaAnalysis")]
        public bool UseJsaAnalysis { get; set; }

        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        /// <summary>
        /// Starts true on a new instance; every other flag starts false.
        /// </summary>
        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
