/*
 * Records the settings that apply to every language for telemetry. The programming-languages value
 * and the app type are written through dedicated converters instead of default enum handling. The
 * rest are plain values: skip lists, pattern and type filters, a preprocessing timeout and several
 * feature switches.
 */
using System.Collections.Generic;
using AI.Domain.ScanSettings;
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Newtonsoft.Json;
using Messages.Serialization.JsonConverters;

namespace Messages.DataContracts.Telemetry
{
    public class CommonSettingsTelemetry
    {
        [JsonConverter(typeof(ProgrammingLanguagesConverter))]
        public ProgrammingLanguages ProgrammingLanguages { get; set; }

        [JsonConverter(typeof(ScanAppTypeConverter))]
        public ScanAppType ScanAppType { get; set; }

        /// <summary>
        /// The skip, pattern and type collections are exposed through read-only interfaces, so
        /// consumers get name lists without a way to change them.
        /// </summary>
        public IReadOnlyCollection<string> SkipFileFormats { get; set; }

        public IReadOnlyCollection<string> SkipFilesFolders { get; set; }

        public IReadOnlyCollection<string> DisabledPatterns { get; set; }

        public IReadOnlyCollection<string> EnabledPatterns { get; set; }

        public IReadOnlyCollection<string> DisabledTypes { get; set; }

        public bool HideSuspectedVulnerabilities { get; set; }

        public int PreprocessingTimeout { get; set; }

        public bool RunAutocheckAfterScan { get; set; }

        public bool UseIssueTrackerIntegration { get; set; }
    }
}
