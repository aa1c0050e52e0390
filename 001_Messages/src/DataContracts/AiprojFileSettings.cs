/*
 * Holds per-project scan settings read from and written to JSON through Newtonsoft.Json, with each
 * enum member written as its name rather than its number because of StringEnumConverter. The
 * nullable booleans and ints can stay null when a value is absent, so readers can tell "not given"
 * apart from false or zero.
 */
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Messages.DataContracts.PmTaint;
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts
{
    public sealed class AiprojFileSettings
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public ProgrammingLanguage ProgrammingLanguage { get; set; }

        /// <summary>
        /// ItemConverterType applies the name conversion to each array element, so the array
        /// becomes a list of enum names.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public ScanAppType[] ScanAppType { get; set; }
        
        public string Site { get; set; }
        public string JavaParameters { get; set; }
        
        public bool? IsUnpackUserPackages { get; set; }
        public bool? IsDownloadDependencies { get; set; }
        
        public bool IsUsePublicAnalysisMethod { get; set; }
        public bool? IsUseEntryAnalysisPoint { get; set; }
        public string CustomParameters { get; set; }
        public bool? HideSuspectedVulnerabilities { get; set; }
        
        [JsonConverter(typeof(StringEnumConverter))]
        public DotNetProjectType? ProjectType { get; set; }
        public string SolutionFile { get; set; }
        public string WebSiteFolder { get; set; }

        public int? PreprocessingTimeout { get; set; }

        public bool UseTaintAnalysis { get; set; }
        public bool UsePmAnalysis { get; set; }
        public bool SkipGitIgnoreFiles { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public JavaVersions? JavaVersion { get; set; }
    }
}
