/*
 * Holds the options of one run as plain settable properties, with no validation or logic of their
 * own. Reference-typed paths, strings and collections stay null until assigned. The two ids use
 * Guid? so that an absent id can be told apart from an empty one.
 */
using System;
using System.Collections.Generic;
using AI.Common.PathUtils;
using Messages.DataContracts;

namespace AI.ScanAgent.Common.CommandLineHandling
{
    /// <summary>
    /// The options of one run, after parsing; shared by the runner and the processors.
    /// </summary>
    public class CommandParameters
    {
        public bool CreateProjectIfNotExist { get; set; }
        public bool Status { get; set; }
        public bool NoWait { get; set; }
        public bool Version { get; set; }
        public bool NoLocalize { get; set; }
        public bool Incremental { get; set; }
        public bool NeedRestoreSources { get; set; }
        public bool ScanOff { get; set; }
        public bool RunByService { get; set; }
        public bool ListScanResults { get; set; }
        public bool GenerateWafPatch { get; set; }
        public bool ReportTypeHasBeenSetByUser { get; set; }
        public bool SaveReportsOnServer { get; set; }
        public string LogLevel { get; set; }
        public string ProjectName { get; set; }
        public string ServerUri { get; set; }
        public string AccessToken { get; set; }
        public string SettingsExportFile { get; set; }
        public SystemPath PolicySettingsPath { get; set; }
        public SystemPath ProjectSettingsPath { get; set; }
        public SystemPath PoliticsPath { get; set; }
        public SystemPath ReportsFolder { get; set; }
        public SystemPath ScanTarget { get; set; }
        public SystemPath FileExclusionsPath { get; set; }
        /// <summary>
        /// Both ids are null unless set; Guid.Empty would be a real value here, not "not given".
        /// </summary>
        public Guid? ProjectId { get; set; }
        public Guid? ScanResultId { get; set; }
        /// <summary>
        /// ReportType is a value type, so it holds its zero member until set, never null.
        /// </summary>
        public ReportType ReportType { get; set; }
        /// <summary>
        /// ReportHelper.GetReportTypes takes a collection of this kind, treats null as empty and
        /// matches names without regard to case. An unknown or numeric name becomes
        /// ReportType.UserDefined.
        /// </summary>
        public IReadOnlyCollection<string> Reports { get; set; }
        public IReadOnlyCollection<string> UserReportNames { get; set; }
        public IReadOnlyDictionary<string, string> ReportAdditionalData { get; set; }
    }
}
