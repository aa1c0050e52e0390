/*
 * Describes a project settings document read and written by Newtonsoft.Json. The root object holds
 * project-wide choices plus optional sections for Java, components, .NET and black-box scanning.
 * Enum values are written as their names rather than numbers. Each nested section is left out of
 * the output when it is null, so a document carries only the sections that are set.
 */
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using AI.Domain.ScanSettings.Enums;
using ScanModuleType = Messages.DataContracts.Enums.ScanModuleType;

namespace Messages.DataContracts
{
    public sealed class AiprojSettingsFile
    {
        /// <summary>
        /// Written under the "$schema" key, which a C# property name cannot hold, and preset to a
        /// fixed schema address.
        /// </summary>
        [JsonProperty("$schema")]
        public string Schema { get; set; } = "https://json.schemastore.org/aiproj.json";
        public string? ProjectName { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ProgrammingLanguageGroup ProgrammingLanguage { get; set; }

        /// <summary>
        /// ItemConverterType applies the string converter to every element, so a module is written
        /// as DataFlowAnalysis rather than 1.
        /// </summary>
        [JsonProperty("ScanModules", ItemConverterType = typeof(StringEnumConverter))]
        public IReadOnlyCollection<ScanModuleType>? ScanModules { get; set; }
        public string? CustomParameters { get; set; }
        public bool UseSastRules { get; set; }
        public bool UseSecurityPolicies { get; set; }
        public bool SkipGitIgnoreFiles { get; set; }
        public bool UsePublicAnalysisMethod { get; set; }
        public bool? DownloadDependencies { get; set; }

        [JsonProperty("JavaSettings", NullValueHandling = NullValueHandling.Ignore)]
        public JavaSettingsFile? JavaSettings { get; set; }

        [JsonProperty("ComponentsSettings", NullValueHandling = NullValueHandling.Ignore)]
        public ComponentsSettingsFile? ComponentsSettings { get; set; }

        [JsonProperty("DotNetSettings", NullValueHandling = NullValueHandling.Ignore)]
        public DotNetSettingsFile? DotNetSettings { get; set; }

        [JsonProperty("BlackBoxSettings", NullValueHandling = NullValueHandling.Ignore)]
        public BlackBoxSettingsFile? BlackBoxSettings { get; set; }
    }

    public sealed class ComponentsSettingsFile
    {
        public bool UseCustomYaraRules { get; set; }
    }

    public sealed class DotNetSettingsFile
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public DotNetProjectType ProjectType { get; set; }
        public string? SolutionFile { get; set; }
    }

    public sealed class JavaSettingsFile
    {
        public string? Parameters { get; set; }
        public bool? UnpackUserPackages { get; set; }
        public string? UserPackagePrefixes { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public JavaVersions Version { get; set; }
    }
}
