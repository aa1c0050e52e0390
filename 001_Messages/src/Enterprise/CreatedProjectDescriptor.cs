/*
 * Describes a created project by its id, branch, name, language groups, analysis switches and URL.
 * Each member uses the same camel-case name as its MessagePack key and its Json.NET property, so
 * both wire formats carry identical field names.
 */
using System;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile.Serialization;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class CreatedProjectDescriptor
    {
        [Key("id")]
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [Key("branchId")]
        [JsonProperty("branchId")]
        public Guid BranchId { get; set; }

        [Key("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Json.NET converts each array element with LegacyProgrammingLanguagesGroupConverter; the
        /// converter setting has no effect on MessagePack.
        /// </summary>
        [JsonProperty("programmingLanguages", ItemConverterType = typeof(LegacyProgrammingLanguagesGroupConverter))]
        [Key("programmingLanguages")]
        public LegacyProgrammingLanguageGroup[] ProgrammingLanguages { get; set; }

        /// <summary>
        /// Each of the five Enabled flags is serialized on its own, and nothing in this class ties
        /// one to another.
        /// </summary>
        [Key("searchForStaticCodeAnalysisEnabled")]
        [JsonProperty("searchForStaticCodeAnalysisEnabled")]
        public bool SearchForStaticCodeAnalysisEnabled { get; set; }

        [Key("patternMatchingEnabled")]
        [JsonProperty("patternMatchingEnabled")]
        public bool PatternMatchingEnabled { get; set; }

        [Key("searchForVulnerableComponentsEnabled")]
        [JsonProperty("searchForVulnerableComponentsEnabled")]
        public bool SearchForVulnerableComponentsEnabled { get; set; }

        [Key("searchForConfigurationFlawsEnabled")]
        [JsonProperty("searchForConfigurationFlawsEnabled")]
        public bool SearchForConfigurationFlawsEnabled { get; set; }
        
        [Key("searchWithScaEnabled")]
        [JsonProperty("searchWithScaEnabled")]
        public bool SearchWithScaEnabled { get; set; }

        [Key("projectUrl")]
        [JsonProperty("projectUrl")]
        public string ProjectUrl { get; set; }
    }
}
