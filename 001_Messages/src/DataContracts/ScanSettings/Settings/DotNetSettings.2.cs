/*
 * Settings for .NET scans, serialized to MessagePack under string keys; JsaDotNetSettings carries
 * the same members.
 */
using AI.Domain.ScanSettings.Enums;
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class DotNetSettings : ICoreSettings, IBaseScanSettings, IDotNetSettings
    {
        [Key("projectType")]
        public DotNetProjectType ProjectType { get; set; }

        [Key("solutionFile")]
        public string SolutionFile { get; set; }

        [Key("webSiteFolder")]
        public string WebSiteFolder { get; set; }

        [Key("downloadDependencies")]
        public bool DownloadDependencies { get; set; }

        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        /// <summary>
        /// The only flag that starts true on a new instance; the other booleans start false.
        /// </summary>
        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
