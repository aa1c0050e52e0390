using System;
using System.Collections.Generic;
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AI.Domain.SettingsFile
{
    /// <summary>
    /// The project settings a scan target keeps in its .aiproj.json, and that the agent's
    /// --project-settings-file gives: the project, its languages, the scan modules to run and the
    /// language settings, enums written by name.
    /// </summary>
    public sealed class AiprojSettingsFile
    {
        public string ProjectName { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ProgrammingLanguageGroup ProgrammingLanguage { get; set; }

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public LegacyProgrammingLanguageGroup[] ProgrammingLanguages { get; set; } = Array.Empty<LegacyProgrammingLanguageGroup>();

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public ScanModuleType[] ScanModules { get; set; }

        public DotNetSettingsFile WindowsDotNetSettings { get; set; } = new();

        public DotNetSettingsFile JsaDotNetSettings { get; set; } = new();

        public MailingProjectSettingsFile MailingProjectSettings { get; set; }

        public bool UseCustomPmRules { get; set; }

        public bool UseSastRules { get; set; }

        public bool UseSecurityPolicies { get; set; }

        public TagSettingsFile[] Tags { get; set; }

        public BlackBoxSettingsFile BlackBoxSettings { get; set; }
    }

    public sealed class MailingProjectSettingsFile
    {
        public string MailProfileName { get; set; }

        public IReadOnlyCollection<string> EmailRecipients { get; set; }
    }

    public sealed class TagSettingsFile
    {
        public string Type { get; set; }

        public string Value { get; set; }
    }
}
