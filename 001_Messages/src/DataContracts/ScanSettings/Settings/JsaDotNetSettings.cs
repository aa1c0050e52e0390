/*
 * Settings for the JSA .NET scan, with the same members, keys and defaults as DotNetSettings, and
 * the IDotNetSettings interface as well.
 */
using AI.Domain.ScanSettings.Enums;
using MessagePack;
using Messages.DataContracts.ScanSettings.Abstract;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class JsaDotNetSettings : ICoreSettings, IBaseScanSettings, IDotNetSettings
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
        /// Starts true on new instances; the other flags start false.
        /// </summary>
        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;

        [Key("customParameters")]
        public string CustomParameters { get; set; }
    }
}
