/*
 * Byte-backed catalogue of message kinds: initialisation, queuing and running of scans and
 * autochecks, their progress and findings, virtual file system node updates, configuration and
 * storage requests with replies and change notices, black box and reporting. No string converter
 * is attached, so Json.NET writes a member as its number, which is its position: Unknown=0,
 * Scope=1, StartInitialize=2, Initialized=3, EnqueueScan=4. Inserting or removing a member shifts
 * every later number. A byte caps the enum at 256 members, and one more fails to compile.
 */
using System;
using System.Runtime.CompilerServices;

namespace Messages.Infrascture.Enums
{
    public enum MessageType : byte
    {
        /// <summary>
        /// Value 0, and so what any MessageType field holds until it is assigned.
        /// </summary>
        Unknown,

        // Block

        Scope,
        StartInitialize,
        Initialized,

        EnqueueScan,	// START - Enqueue scan
        EnqueueScanOperationDone,	// SUCCEED - Enqueue scan
        ScanEnqueued,	// END - Enqueue scan
        EnqueueScanStarted,	// STATUS - Enqueue scan started
        EnqueueScanProgress,	// STATUS - Enqueue scan in progress
        EnqueueScanCompleted,	// STATUS - Enqueue scan DONE
        /// <summary>
        /// Value 10, after EnqueueScanCompleted=9; it belongs to the enqueue-scan group but carries
        /// none of the START/SUCCEED/END/STATUS markers.
        /// </summary>
        EnqueueScanDeltaRecieved,

        DequeueScan,	// START - Dequeue scan
        DequeueScanOperationDone,	// SUCCEED - Dequeue scan
        ScanDequeued,	// END - Dequeue scan

        EnqueueScanStop,		// START - Stop enqueue scan
        EnqueueScanStopOperationDone,	// SUCCEED - Stop enqueue scan

        SettingsChanged,

        StartScan,
        PauseScan,
        StopScan,

        StartAutocheck,
        StopAutocheck,

        ScanStarted,
        ScanTargetChanged,
        ProjectPrepeared,
        ScanStopped,
        IncrementalScanChecked,
        AutocheckStopped,
        ScanPaused,

        ScanDone,
        AutocheckDone,

        /// <summary>
        /// Findings reported during a run: issues, scan errors and autocheck errors each have their
        /// own kind.
        /// </summary>
        IssueDetected,
        ScanErrorDetected,
        AutocheckErrorDetected,

        Delta,

        Info,
        AutocheckProgress,
        Progress,
        Warning,

        VFS,
        NodesAdded,
        NodeErrorLinked,
        NodeIssueLinked,
        NodesIgnored,
        NodeProgress,
        NodeLifeTimeStatusChanged,

        Nodes,

        // configuration

        SaveGlobalSettings,
        SaveYaraRules,
        SavePoliciesRules,
        SaveSastRules,
        SaveReportTemplates,

        /// <summary>
        /// Requests; most have a counterpart without the Get prefix in the block that starts at
        /// GlobalSettings below.
        /// </summary>
        GetGlobalSettings,
        GetYaraRules,
        GetPoliciesRules,
        GetSastRules,
        GetSastRulesAll,
        GetReportTemplates,
        GetScanSettings,

        GetIssueDescriptions,
        GetIssueMetadatas,
        GetCoreIssueMetadatas,
        GetPmPatterns,
        GetUserPmPatterns,
        GetUserIssueMetadatas,
        GetUserIssueDescriptions,

        GetProject,
        GetFilePatterns,

        GetProjectsCount,
        GetProjects,

        GetScanResult,
        GetLastScanResult,
        GetPreviousScanResult,
        GetScanResults,

        GetScanResultVFS,
        GetIssue,
        GetIssues,
        GetScanError,
        GetScanErrors,

        /// <summary>
        /// Counterparts of the Get requests above, though not in the same order; GetLastScanResult
        /// and GetPreviousScanResult have no unprefixed member.
        /// </summary>
        GlobalSettings,
        YaraRules,
        PoliciesRules,
        SastRules,
        SastRulesAll,
        ReportTemplates,
        ScanSettings,

        UserPmPatterns,
        UserIssueMetadatas,
        UserIssueDescriptions,

        IssueDescriptions,
        IssueMetadatas,
        CoreIssueMetadatas,
        PmPatterns,

        Project,
        FilePatterns,

        ProjectsCount,
        Projects,

        ScanResult,
        ScanResults,

        ScanResultVFS,
        Issue,
        Issues,

        /// <summary>
        /// Counterparts of GetScanError and GetScanErrors; after them, update and add requests
        /// alternate with their past-tense members.
        /// </summary>
        ScanError,
        ScanErrors,
        ScanErrorsUpdated,
        UpdateScanErrors,
        ScanErrorsAdded,
        AddScanErrors,

        AddUserPmPattern,
        AddUserIssueMetadata,
        AddUserIssueMetadatas,
        AddUserIssueDescription,
        AddUserIssueDescriptions,

        AddProject,
        AddDefaultProject,
        AddScanSettings,
        AddVfs,
        VfsAdded,
        AddScanResult,
        AddIssue,
        AddIssues,
        VfsExists,

        DeleteUserPmPattern,
        DeleteUserIssueMetadata,
        DeleteUserIssueDescription,

        DeleteProject,
        DeleteScanSettings,
        DeleteScanResult,
        DeleteIssue,

        UpdateUserPmPattern,
        UpdateUserIssueMetadata,
        UpdateUserIssueDescription,

        UpdateProject,
        /// <summary>
        /// From here, request and reply sit side by side, such as GetProjectName followed by
        /// ProjectName, up to UpdateProjectName.
        /// </summary>
        GetProjectName,
        ProjectName,
        GetCorrectNameForNewProject,
        CorrectNameForNewProject,
        GetIsProjectByNameExists,
        IsProjectByNameExists,
        GetIsProjectNameAvailable,
        IsProjectNameAvailable,
        UpdateProjectName,
        UpdateFilePatterns,
        UpdateScanSettings,
        UpdateScanResult,
        UpdateIssue,
        UpdateIssues,
        UpdateIssuesState,

        /// <summary>
        /// Past-tense members that largely match the Save, Add, Update and Delete requests above
        /// run from here through UserIssueDescriptionDetected.
        /// </summary>
        IssuesStateUpdated,
        GlobalSettingsSaved,
        YaraRulesSaved,
        PoliciesRulesSaved,
        SastRulesSaved,
        ReportTemplatesSaved,

        UserPmPatternAdded,
        UserPmPatternUpdated,
        UserPmPatternDeleted,

        UserIssueMetadataAdded,
        UserIssueMetadatasAdded,
        UserIssueMetadataUpdated,
        UserIssueMetadataDeleted,

        UserIssueDescriptionAdded,
        UserIssueDescriptionsAdded,
        UserIssueDescriptionUpdated,
        UserIssueDescriptionDeleted,

        ProjectCreated,
        ProjectsCountChanged,
        ProjectRemoved,

        ProjectAdded,
        ProjectUpdated,
        ProjectNameUpdated,
        FilePatternsUpdated,
        ProjectDeleted,

        ScanSettingsAdded,
        ScanSettingsUpdated,
        ScanSettingsDeleted,

        ScanResultAdded,
        ScanResultUpdated,
        ScanResultDeletedOperationDone,
        ScanResultRemoved,

        IssueAdded,
        IssueUpdated,
        IssuesUpdated,
        IssueDeleted,
        IssuesInfoUpdated,
        IssuesAdded,

        UserIssueMetadataDetected,
        UserIssueDescriptionDetected,

        // Black box

        DecryptBlackBox,
        BlackBoxSettings,

        // Report Service Messages
        SaveReportTemplate,
        /// <summary>
        /// Report members pair a request with its past-tense result, such as AddReportParameters
        /// followed by ReportParametersAdded, though DeleteReportTemplate comes after
        /// ReportTemplateDeleted.
        /// </summary>
        GetReportParameters,
        ReportParameters,
        AddReportParameters,
        ReportParametersAdded,
        ReportTemplateSaved,
        ReportTemplateDeleted,
        DeleteReportTemplate,
        CreateScanResultDifferenceFile,
        ScanResultDifferenceFileCreated,
        UpdateScanResultStatistic,
        ScanResultStatisticUpdated,
        UpdateScanProgress,
        ScanProgressUpdated,
        GetVulnerabilityDescriptionsByKeys,
        VulnerabilityDescriptions,

        CleanUpScanResults,
        CleanUpScanResultsDone,
        ShutdownLogging,
        ResumeLogging,
        GetFormattedScanErrors,

        /// <summary>
        /// The scan and the autocheck themselves, whose messages CriticalMessageTypes lists.
        /// </summary>
        Scan,
        /// <summary>
        /// Last member; a new kind appended after it leaves every existing number unchanged.
        /// </summary>
        Autocheck
    }
}
