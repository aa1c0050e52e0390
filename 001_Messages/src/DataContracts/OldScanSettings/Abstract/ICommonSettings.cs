/*
 * Declares the settings that every older-style scan configuration shares: scope, target and root
 * paths, language, exclusion lists, preprocessing timeout and after-scan actions such as mailing
 * reports or running autocheck. The language-specific interfaces in this folder inherit it, and
 * IScanSettings exposes it as its Common view. The MessagePack union entry maps this interface to
 * ScanSettings under tag 0, so a value typed as the interface is written and read as that class.
 */
using System.Collections.Generic;
using System.ComponentModel;

using MessagePack;
using Newtonsoft.Json;

using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS.Enums;
using Messages.DataContracts.ScanSettings;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface ICommonSettings
    {
        /// <summary>
        /// Left out of JSON, so a JSON round trip does not carry it and the receiving object keeps
        /// its own value.
        /// </summary>
        [JsonIgnore]
        public int ThreadCount { get; set; }

        public string Scope { get; set; }

        /// <summary>
        /// With Populate, Json.NET sets None (200) when the property is absent; otherwise the value
        /// would stay at the enum's zero, which is DotNet.
        /// </summary>
        [DefaultValue(PmTaint.ProgrammingLanguage.None)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public PmTaint.ProgrammingLanguage ProgrammingLanguage { get; set; }

        public ScanAppType ScanAppType { get; set; }

        public string RootFolder { get; set; }

        public string Site { get; set; }

        public string ScanTarget { get; set; }

        public string ActualScanTarget { get; set; }

        public string CustomParameters { get; set; }

        [System.Obsolete("not currently used")]
        [JsonIgnore]
        public long ScanUnitTimeout { get; set; }

        [System.Obsolete("not currently used")]
        public bool UseIncrementalScan { get; set; }

        [System.Obsolete("not currently used")]
        public bool FullRescanOnNewFilesAdded { get; set; }

        public bool UseSecurityPolicies { get; set; }

        public bool UseSastRules { get; set; }

        public IReadOnlyCollection<string> SkipFileFormats { get; set; }

        public IReadOnlyCollection<string> SkipFilesFolders { get; set; }

        public string FileFolderExclusions { get; set; }

        public IReadOnlyCollection<string> DisabledTypes { get; set; }

        public bool HideSuspectedVulnerabilities { get; set; }

        public bool IsStaticScanEnabled { get; }

        public bool IsBlackBoxScanEnabled { get; }

        /// <summary>
        /// Uses the same explicit name in MessagePack and JSON, whatever the property is called.
        /// </summary>
        [Key("sourceType")]
        [JsonProperty("sourceType")]
        SourceType SourceType { get; set; }

        [Key("vcsConnectionSettings")]
        VcsConnectionSettings VcsConnectionSettings { get; set; }

        public int PreprocessingTimeout { get; set; }

        public bool SendEmailWithReportsAfterScan { get; set; }

        public bool RunAutocheckAfterScan { get; set; }

        public bool CompressReport { get; set; }

        /// <summary>
        /// Nullable, so null is a third state apart from true and false.
        /// </summary>
        public bool? ConsiderPreviousScan { get; set; }

        public string TempDir { get; set; }

        public bool UseIssueTrackerIntegration { get; set; }

        public bool SkipGitIgnoreFiles { get; set; }
    }
}
