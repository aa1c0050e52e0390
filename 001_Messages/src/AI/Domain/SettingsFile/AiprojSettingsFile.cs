using AI.Domain.ScanSettings.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AI.Domain.SettingsFile
{
    /// <summary>
    /// The project settings a scan target keeps in its .aiproj.json: the project's language and
    /// the scan modules to run, both written by name.
    /// </summary>
    public sealed class AiprojSettingsFile
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public ProgrammingLanguageGroup ProgrammingLanguage { get; set; }

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public ScanModuleType[] ScanModules { get; set; }
    }
}
