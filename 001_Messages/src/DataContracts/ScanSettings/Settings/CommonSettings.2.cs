/*
 * Holds the scan settings shared across languages, serialized to MessagePack under string keys,
 * with two computed flags that split ScanAppType into its static and black-box parts.
 */
using AI.Domain.Scan.Enums;
using MessagePack;
using Messages.AI2;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.Serialization.JsonConverters;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class CommonSettings
    {
        /// <summary>
        /// Sent in MessagePack but excluded from JSON.
        /// </summary>
        [Key("threadCount")]
        [JsonIgnore]//not key
        public int ThreadCount { get; set; }

        [Key("scope")]
        public string Scope { get; set; }

        /// <summary>
        /// Both flag enums use their own JSON converters instead of the default enum handling.
        /// </summary>
        [JsonConverter(typeof(ProgrammingLanguagesConverter))]
        [Key("programmingLanguages")]
        public ProgrammingLanguages ProgrammingLanguages { get; set; }

        [JsonConverter(typeof(ScanAppTypeConverter))]
        [Key("scanAppType")]
        public ScanAppType ScanAppType { get; set; }

        [Key("rootFolder")]
        public string RootFolder { get; set; }

        [Key("jsaScriptingFolder")]
        public string JsaScriptingFolder { get; set; }

        [Key("site")]
        public string Site { get; set; }

        [Key("scanTarget")]
        public string ScanTarget { get; set; }

        [Key("actualScanTarget")]
        public string ActualScanTarget { get; set; }

        [Key("useSecurityPolicies")]
        public bool UseSecurityPolicies { get; set; }

        [Key("useSastRules")]
        public bool UseSastRules { get; set; }

        /// <summary>
        /// The collection and list properties have no initializer, so they stay null until set or
        /// deserialized.
        /// </summary>
        [Key("skipFileFormats")]
        public IReadOnlyCollection<string> SkipFileFormats { get; set; }

        [Key("skipFilesFolders")]
        public IReadOnlyCollection<string> SkipFilesFolders { get; set; }

        [Key("fileFolderExclusions")]
        public string FileFolderExclusions { get; set; }

        [Key("disabledTypes")]
        public IReadOnlyCollection<string> DisabledTypes { get; set; }

        [Key("hideSuspectedVulnerabilities")]
        public bool HideSuspectedVulnerabilities { get; set; }

        [Key("sourceControlSettings")]
        public SourceControlSettings SourceControlSettings { get; set; }

        /// <summary>
        /// Settings of script for source downloading.
        /// </summary>
        [Key("sourceSettings")]
        public SourceSettings SourceSettings { get; set; }

        [Key("preprocessingTimeout")]
        public int PreprocessingTimeout { get; set; }

        [Key("sendEmailWithReportsAfterScan")]
        public bool SendEmailWithReportsAfterScan { get; set; }

        [Key("runAutocheckAfterScan")]
        public bool RunAutocheckAfterScan { get; set; }

        [Key("compressReport")]
        public bool CompressReport { get; set; }

        /// <summary>
        /// Folder for temporary scan files.
        /// </summary>
        [Key("tempDir")]
        public string TempDir { get; set; }

        [Key("useIssueTrackerIntegration")]
        public bool UseIssueTrackerIntegration { get; set; }

        [Key("skipGitIgnoreFiles")]
        public bool SkipGitIgnoreFiles { get; set; }

        /// <summary>
        /// DisabledPatterns and EnabledPatterns are mutable lists, unlike the read-only collections
        /// above.
        /// </summary>
        [Key("disabledPatterns")]
        public IList<string> DisabledPatterns { get; set; }

        [Key("enabledPatterns")]
        public IList<string> EnabledPatterns { get; set; }

        /// <summary>
        /// Settings for mail notification
        /// </summary>
        [Key("reportMailSenderParameters")]
        public ReportMailSenderParameters ReportMailSenderParameters { get; set; }

        /// <summary>
        /// Not sent in MessagePack; true when any flag other than BlackBox is set, so None or
        /// BlackBox alone gives false, and BlackBox with another flag gives true.
        /// </summary>
        [IgnoreMember]
        public bool IsStaticScanEnabled
        {
            get => (ScanAppType & ~ScanAppType.BlackBox) != ScanAppType.None;
        }

        /// <summary>
        /// Not sent in MessagePack; true whenever the BlackBox bit is set, whatever else is set, so
        /// both computed flags can be true at once.
        /// </summary>
        [IgnoreMember]
        public bool IsBlackBoxScanEnabled
        {
            get => ScanAppType.HasFlag(ScanAppType.BlackBox);
        }
    }
}
