/*
 * Java scan settings: runtime parameters and version, user package prefixes and unpacking,
 * dependency download and path, and the analysis-method flags.
 */
using AI.Domain.ScanSettings.Enums;
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class JavaSettings : ICoreSettings, IBaseScanSettings
    {
        [Key("javaParameters")]
        public string JavaParameters { get; set; }

        [Key("javaVersion")]
        public JavaVersions JavaVersion { get; set; }

        [Key("userPackagePrefixes")]
        public string UserPackagePrefixes { get; set; }

        [Key("unpackUserPackages")]
        public bool UnpackUserPackages { get; set; }


        [Key("downloadDependencies")]
        public bool DownloadDependencies { get; set; }

        /// <summary>
        /// A plain string with no check here; it is set independently of DownloadDependencies.
        /// </summary>
        [Key("dependenciesPath")]
        public string DependenciesPath { get; set; }

        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        /// <summary>
        /// Starts true on a new instance, unlike the other flags.
        /// </summary>
        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
