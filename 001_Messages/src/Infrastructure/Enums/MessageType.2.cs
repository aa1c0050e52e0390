/*
 * Numbers every message kind on a uint base. Most members take their predecessor's value plus one,
 * and only Unknown, Scope, ScanErrors, ProjectDeleted and TryInitializeEnterpriseIntegration are
 * pinned explicitly. The numbers therefore depend on declaration order: moving, inserting or
 * deleting a member renumbers every implicit member after it, up to the next pinned one. Regions
 * only group the kinds by area and have no effect on numbering.
 */
namespace Messages.Infrastructure.Enums
{
    public enum MessageType : uint
    {
        /// <summary>
        /// Zero, so it is the default for an unset field; IInfrastructureConfiguration casts it to
        /// int as its MessagePack union key.
        /// </summary>
        Unknown = 0,

        Scope = 1,

        #region Initialize
        Initialize,
        Initialized,
        #endregion

        #region Enque dequeue
        /// <summary>
        /// Numbering runs on from Initialized (3): EnqueueScan is 4 and
        /// EnqueueScanStopOperationDone is 15.
        /// </summary>
        EnqueueScan,
        EnqueueScanOperationDone,
        ScanEnqueued,
        EnqueueScanStarted,
        EnqueueScanProgress,
        EnqueueScanCompleted,
        EnqueueScanDeltaRecieved,
        DequeueScan,
        DequeueScanOperationDone,
        ScanDequeued,
        EnqueueScanStop,
        EnqueueScanStopOperationDone,

        SettingsChanged,
        #endregion

        #region ScanManager
        /// <summary>
        /// SettingsChanged takes 16, so StartScan is 17, and Warning, closing this region, is 38.
        /// </summary>
        StartScan,
        StartRemoteScan,
        StopScan,
        StartAutocheck,
        StopAutocheck,
        ScanStarted,
        ScanTargetChanged,
        ProjectPrepared,
        ScanStopped,
        IncrementalScanChecked,
        AutocheckStopped,
        RemoteScanResult,
        ScanDone,
        AutocheckDone,
        IssueDetected,
        ScanErrorDetected,
        AutocheckErrorDetected,
        Delta,
        Info,
        AutocheckProgress,
        Progress,
        Warning,
        #endregion

        #region VFS
        /// <summary>
        /// VFS messages occupy 39 (VFS) through 46 (RemoteScanDone).
        /// </summary>
        VFS,
        NodesAdded,
        NodeErrorLinked,
        NodeIssueLinked,
        NodesIgnored,
        NodeProgress,
        NodeLifeTimeStatusChanged,
        RemoteScanDone,
        #endregion

        #region Global settings
        /// <summary>
        /// Global-settings messages take 47 through 65 (GetUserIssueDescriptions).
        /// </summary>
        SaveGlobalSettings,
        EnterpriseConnectionLost,
        SavePoliciesRules,
        SaveSastRules,
        SaveReportTemplates,
        GetGlobalSettings,
        EnterprisePullScanArtifacts,
        GetPoliciesRules,
        GetSastRules,
        GetSastRulesAll,
        GetReportTemplates,
        GetScanSettings,
        GetIssueDescriptions,
        GetIssueMetadatas,
        GetCoreIssueMetadatas,
        EnterprisePullScanArtifactsResult,
        GetUserPmRules,
        GetUserIssueMetadatas,
        GetUserIssueDescriptions,
        #endregion

        #region Results
        /// <summary>
        /// Results begin at 66, and GetScanErrors ends the first group at 78.
        /// </summary>
        GetProject,
        GetNextTip,
        GetProjectsCount,
        GetProjects,
        GetScanResult,
        GetLastScanResult,
        GetPreviousScanResult,
        GetScanResults,
        GetScanResultVFS,
        
        EnterpriseProjectName,
        GetIssues,
        AutoApprovalStateChanged,
        GetScanErrors,

        /// <summary>
        /// GlobalSettings is 79, counting up to Issues at 101.
        /// </summary>
        GlobalSettings,
        IssuesUpdatedData,
        PoliciesRules,
        SastRules,
        SastRulesAll,
        ReportTemplates,
        ScanSettings,
        UserPmRules,
        UserIssueMetadatas,
        UserIssueDescriptions,
        IssueDescriptions,
        IssueMetadatas,
        CoreIssueMetadatas,
        Tip,
        Project,
        AssistantStatistics,
        ProjectsCount,
        Projects,
        ScanResult,
        ScanResults,
        ScanResultVFS,
        EnterpriseGetProjectName,
        Issues,
        /// <summary>
        /// Pinned at 103, leaving 102 unused. Inserting one member anywhere between Scope and here
        /// pushes Issues to 102 harmlessly; a second insertion makes Issues 103 as well, and C#
        /// accepts the duplicate silently, so both names would mean the same value.
        /// </summary>
        ScanErrors = 103,

        ScanErrorsUpdated,

        UpdateScanErrors,

        ScanErrorsAdded,

        AddScanErrors,

        /// <summary>
        /// Numbering resumes after AddScanErrors (107): AddUserPmRule is 108 and
        /// ProjectNameUpdated, just before the next pin, is 170.
        /// </summary>
        AddUserPmRule,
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
        DeleteUserPmRule,
        DeleteUserIssueMetadata,
        DeleteUserIssueDescription,
        DeleteProject,
        DeleteScanSettings,
        DeleteScanResult,
        DeleteIssue,
        UpdateUserPmRule,
        UpdateUserIssueMetadata,
        UpdateUserIssueDescription,
        UpdateProject,
        GetProjectName,
        ProjectName,
        GetCorrectNameForNewProject,
        CorrectNameForNewProject,
        GetIsProjectByNameExists,
        IsProjectByNameExists,
        GetIsProjectNameAvailable,
        IsProjectNameAvailable,
        UpdateProjectName,
        GetAssistantStatistics,
        UpdateScanSettings,
        UpdateScanResult,
        UpdateIssue,
        UpdateIssues,
        UpdateIssuesState,
        IssuesStateUpdated,
        GlobalSettingsSaved,
        AssistantNotification,
        PoliciesRulesSaved,
        SastRulesSaved,
        ReportTemplatesSaved,
        UserPmRuleAdded,
        UserPmRuleUpdated,
        UserPmRuleDeleted,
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
        /// <summary>
        /// Pinned at 172, leaving 171 free; one member inserted between ScanErrors and here still
        /// fits, while a second would collide with 172.
        /// </summary>
        ProjectDeleted = 172,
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
        #endregion

        #region BlackBox
        /// <summary>
        /// BlackBox messages are 188 and 189, following UserIssueDescriptionDetected at 187.
        /// </summary>
        DecryptBlackBox,

        BlackBoxSettings,
        #endregion

        #region ReportTemplates
        /// <summary>
        /// Report-template messages take 190 through 197.
        /// </summary>
        SaveReportTemplate,
        GetReportParameters,
        ReportParameters,
        AddReportParameters,
        ReportParametersAdded,
        ReportTemplateSaved,
        ReportTemplateDeleted,
        DeleteReportTemplate,
        #endregion

        #region Summary
        /// <summary>
        /// Summary messages take 198 through 203.
        /// </summary>
        CreateScanResultDifferenceFile,
        ScanResultDifferenceFileCreated,
        UpdateScanResultStatistic,
        ScanResultStatisticUpdated,
        UpdateScanProgress,
        ScanProgressUpdated,
        #endregion

        #region Vulnerabilities
        /// <summary>
        /// Vulnerability messages are 204 and 205; the clean-up pair follows at 206 and 207.
        /// </summary>
        GetVulnerabilityDescriptionsByKeys,
        VulnerabilityDescriptions,
        #endregion

        #region Clean-up
        CleanUpScanResults,
        CleanUpScanResultsDone,
        #endregion

        #region Logger
        /// <summary>
        /// Logger messages are 208 and 209, and GetFormattedScanErrors below is 210.
        /// </summary>
        ShutdownLogging,
        ResumeLogging,
        #endregion

        #region Utils
        GetFormattedScanErrors,
        #endregion

        #region EnterpriseCommunicatior

        /// <summary>
        /// Enterprise messages start at 211; EnterpriseUnmappedFromProject ends this implicit run
        /// at 226.
        /// </summary>
        EnterpriseAuthorize,
        EnterpriseAuthorizationResult,
        EnterpriseCreateProject,
        EnterpriseProjectCreationResult,
        EnterpriseGetSortedProjects,
        EnterpriseSortedProjects,
        UpdateIssueState,
        IssueStateUpdated,
        EnterpriseCompleteProjectConfiguration,
        EnterpriseProjectConfigurationCompleted,
        EnterpriseCancelProjectDownloading,
        EnterpriseProjectDownloadingCanceled,
        EnterpriseMapToProject,
        EnterpriseMappedToProject,
        EnterpriseUnmapFromProject,
        EnterpriseUnmappedFromProject,
        /// <summary>
        /// Pinned at 231, so 227 through 230 stay unused and up to four members can be inserted
        /// after ProjectDeleted without colliding here.
        /// </summary>
        TryInitializeEnterpriseIntegration = 231,
        /// <summary>
        /// Counting resumes at 232; EnterpriseScanArtifactsSyncConflictsResult closes the region at
        /// 261.
        /// </summary>
        EnterpriseCheckForStatusesSyncConflicts,
        EnterpriseGetServerVersion,
        EnterpriseServerVersion,
        EnterpriseGetState,
        EnterpriseIntegrationInfo,
        EnterpriseGetUserInfo,
        EnterpriseUserInfo,
        LightInitialize,
        EnterpriseStatusesSyncConflictsCheckResult,
        EnterpriseDownloadProjectSources,
        EnterpriseProjectSourcesDownloaded,
        EnterpriseDownloadingProjectSourcesProgress,
        EnterpriseUnpackingProjectSourcesProgress,
        EnterpriseInitializeProjectMap,
        EnterpriseProjectMapInfo,
        EnterpriseUnauthorized,
        EnterpriseConnectionRestored,
        EnterpriseGetScanSettings,
        EnterpriseScanSettings,
        EnterpriseDoSignOut,
        EnterpriseSignedOut,
        EnterpriseUserInfoUpdated,
        EnterpriseDeleteProject,
        EnterpriseProjectDeleted,
        EnterprisePushScanArtifacts,
        EnterprisePushScanArtifactsResult,
        EnterpriseUpdateProjectSources,
        EnterpriseUpdateProjectSourcesResult,
        EnterpriseCheckForScanArtifactsSyncConflicts,
        EnterpriseScanArtifactsSyncConflictsResult,
        #endregion

        /// <summary>
        /// Remote-scan messages, outside any region, take 262 through 267.
        /// </summary>
        RemoteScanDequeued,
        MappedProjectScanDone,
        RemoteProjectScanProgress,
        RemoteScanEnqueued,
        StopRemoteScan,
        StopRemoteScanResult,

        /// <summary>
        /// Highest value, 268; a member appended after it gets 269 without shifting any existing
        /// number.
        /// </summary>
        ComponentsGraphGenerated
    }
}
