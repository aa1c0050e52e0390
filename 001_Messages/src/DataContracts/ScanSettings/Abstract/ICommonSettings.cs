using MessagePack;
using Messages.AI2;
using System;
using System.Collections.Generic;
using ComponentModel = System.ComponentModel;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using System.Runtime.CompilerServices;
using Messages.Extensions;
using Messages.Serialization.JsonConverters;
using Newtonsoft.Json;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// Base of every settings interface; all are served by the one ScanSettings union member.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface ICommonSettings 
    {
        /// <summary>
        /// Number of scan threads. [0, Env.CpuCoresCount]
        /// </summary>
        [JsonIgnore]
        int ThreadCount { get; set; }

        /// <summary>
        /// Semicolon separated list of folders and related subfolders to be scanned. Supports migration.
        /// </summary>
        string Scope { get; set; }

        /// <summary>
        /// Symbolic string identifier of a programming language. Supports migration from legacy ids.
        /// </summary>
        [ComponentModel.DefaultValue(ProgrammingLanguage.None)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        ProgrammingLanguage ProgrammingLanguage { get; set; }

        /// <summary>
        /// Project type flags; None counts as having a non-taint main language.
        /// </summary>
        ScanAppType ScanAppType { get; set; }

        /// <summary>
        /// Directory the scan works in.
        /// </summary>
        string RootFolder { get; set; }

        /// <summary>
        /// Source code control repository for scanning
        /// </summary>
        string Site { get; set; }

        /// <summary>
        /// Path of scanned archive or URL in case of black-box scan
        /// </summary>
        string ScanTarget { get; set; }

        /// <summary>
        /// Path for the application after archive extraction, and the URL for PMTaint
        /// </summary>
        string ActualScanTarget { get; set; }

        /// <summary>
        /// Free-form parameters passed as a single string.
        /// </summary>
        string CustomParameters { get; set; }
        /// <summary>
        /// Kept in the interface for compatibility; ignored in JSON.
        /// </summary>
        [Obsolete("not currently used")]
        [JsonIgnore]
        long ScanUnitTimeout { get; set; }
        /// <summary>
        /// Kept for compatibility with stored settings.
        /// </summary>
        [Obsolete("not currently used")]
        bool UseIncrementalScan { get; set; }

        /// <summary>
        /// Reset IncrementalScan level to new scan if new files added
        /// </summary>
        [Obsolete("not currently used")]
        bool FullRescanOnNewFilesAdded { get; set; }
        /// <summary>
        /// Enable security policies and SAST rules respectively.
        /// </summary>
        bool UseSecurityPolicies { get; set; }
        bool UseSastRules { get; set; }

        /// <summary>
        /// Exclusion lists; FileFolderExclusions holds the same kind of data as one string.
        /// </summary>
        IReadOnlyCollection<string> SkipFileFormats { get; set; }
        IReadOnlyCollection<string> SkipFilesFolders { get; set; }
        string FileFolderExclusions { get; set; }
        IReadOnlyCollection<string> DisabledTypes { get; set; }

        /// <summary>
        /// Omit suspected vulnerabilities from results.
        /// </summary>
        bool HideSuspectedVulnerabilities { get; set; }

        /// <summary>
        /// Read-only and derived by the implementing class.
        /// </summary>
        bool IsStaticScanEnabled { get; }

        bool IsBlackBoxScanEnabled { get; }

        /// <summary>
        /// The source code control settings.
        /// </summary>
        SourceControlSettings SourceControlSettings { get; set; }

        /// <summary>
        /// Settings describing the source to scan.
        /// </summary>
        SourceSettings SourceSettings { get; set; }

        /// <summary>
        /// Pre-processing timeout in minutes
        /// </summary>
        int PreprocessingTimeout { get; set; }

        /// <summary>
        /// Send a scan report as a mail attachment if a scan is successfull
        /// </summary>
        bool SendEmailWithReportsAfterScan { get; set; }

        /// <summary>
        /// Is report url automatically opened with Autocheck
        /// </summary>
        bool RunAutocheckAfterScan { get; set; }

        /// <summary>
        /// Is the report compressed to html.gz
        /// </summary>
        bool CompressReport { get; set; }

        /// <summary>
        /// Was scan option to consider scan of '0-Latest' completed preferred in particular scan settings
        /// property is introduced to help determine scan preference for the builtin default settings
        /// </summary>
        bool? ConsiderPreviousScan { get; set; }

        /// <summary>
        /// System-wide temp directory
        /// </summary>
        string TempDir { get; set; }

        /// <summary>
        /// Indicates whether the active issue tracker integration configuration will be used after scan or not.
        /// </summary>
        bool UseIssueTrackerIntegration { get; set; }

        /// <summary>
        /// When scanning source code with Git repository, use .gitignore file to exlude ignored files/folders from scan.
        /// </summary>
        bool SkipGitIgnoreFiles { get; set; }
    }
}
