/*
 * Describes a created project: its id and name, its language groups, a flag for each analysis kind
 * and its project URL. MessagePack string keys and Json.NET property names are the same camelCase
 * strings, so both formats carry matching field names.
 */
using System;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile.Serialization;
using Newtonsoft.Json;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class CreatedProjectDescriptor
    {
        [Key("id")]
        [JsonProperty("id")]
        public Guid Id { get; set; }
        
        [Key("name")]
        [JsonProperty("name")]
        public string Name { get; set; }
        
        /// <summary>
        /// In JSON each array element goes through LegacyProgrammingLanguagesGroupConverter.
        /// MessagePack has no such attribute here and uses its own formatter for the element type.
        /// </summary>
        [JsonProperty("programmingLanguages", ItemConverterType = typeof(LegacyProgrammingLanguagesGroupConverter))]
        [Key("programmingLanguages")]
        public LegacyProgrammingLanguageGroup[] ProgrammingLanguages { get; set; }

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
