/*
 * Python scan settings with dependency download and path, the analysis-method flags and custom
 * parameters.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class PythonSettings : ICoreSettings, IBaseScanSettings
    {
        [Key("downloadDependencies")]
        public bool DownloadDependencies { get; set; }

        [Key("dependenciesPath")]
        public string DependenciesPath { get; set; }

        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        /// <summary>
        /// Starts true on new instances; the other flags start false.
        /// </summary>
        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
