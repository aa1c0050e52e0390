namespace Messages.Infrastructure.Enums
{
    /// <summary>
    /// Values are the numeric ids sent over the broker, so each member must keep its number. The
    /// uint base allows values beyond 0xFF, which the list already passes.
    /// </summary>
    public enum MessageType : uint
    {
        /// <summary>
        /// Zero is the default of an uninitialized field, so a message whose type was never set
        /// reads as Unknown.
        /// </summary>
        Unknown = 0x0,

        Scope = 0x1,

        /// <summary>
        ///     Initialize. Not used now.
        /// </summary>
        Initialize = 0x2,

        /// <summary>
        ///     Initialized. Not used now.
        /// </summary>
        Initialized = 0x3,

        /// <summary>
        ///     Enqueue scan
        /// </summary>
        EnqueueScan = 0x4,

        /// <summary>
        ///     Enqueue scan operation done.
        /// </summary>
        EnqueueScanOperationDone = 0x5,

        /// <summary>
        ///     Scan enqueued.
        /// </summary>
        ScanEnqueued = 0x6,

        /// <summary>
        ///     Enqueue scan started.
        /// </summary>
        EnqueueScanStarted = 0x7,

        /// <summary>
        ///     Enqueue scan progress.
        /// </summary>
        EnqueueScanProgress = 0x8,

        /// <summary>
        ///     Enqueue scan completed.
        /// </summary>
        EnqueueScanCompleted = 0x9,

        /// <summary>
        ///     Enqueue scan delta recieved.
        /// </summary>
        EnqueueScanDeltaRecieved = 0xA,

        /// <summary>
        ///     Dequeue scan.
        /// </summary>
        DequeueScan = 0xB,

        /// <summary>
        ///     Dequeue scan operation done.
        /// </summary>
        DequeueScanOperationDone = 0xC,

        /// <summary>
        ///     Scan dequeued.
        /// </summary>
        ScanDequeued = 0xD,

        /// <summary>
        ///     Enqueue scan stop.
        /// </summary>
        EnqueueScanStop = 0xE,

        /// <summary>
        ///     Enqueue scan stop operation done.
        /// </summary>
        EnqueueScanStopOperationDone = 0xF,

        /// <summary>
        ///     Ask to change current settings
        /// </summary>
        SettingsChanged = 0x10,

        /// <summary>
        ///     Start scan in current scan project. <br />
        ///     Sets by User.
        /// </summary>
        StartScan = 0x11,

        /// <summary>
        ///  Start scan in remote environment
        /// </summary>
        StartRemoteScan = 0x12,

        /// <summary>
        ///     Stop current scan execution. <br />
        ///     Sets by User.
        /// </summary>
        StopScan = 0x13,

        /// <summary>
        ///     Start autocheck after current scan done. Must be sent before scan starts <br />
        ///     Sets by Engine.
        /// </summary>
        StartAutocheck = 0x14,

        /// <summary>
        ///     Stop autocheck. <br />
        ///     Must be sent before autocheck starts. <br />
        ///     Sets by User.
        /// </summary>
        StopAutocheck = 0x15,

        /// <summary>
        ///     Scan started. <br />
        ///     Sets by Service.
        /// </summary>
        ScanStarted = 0x16,

        /// <summary>
        ///     Scan target changed. <br />
        ///     Sets by Scanner manager.
        /// </summary>
        ScanTargetChanged = 0x17,

        /// <summary>
        ///     Project VFS has been prepared.
        /// </summary>
        ProjectPrepared = 0x18,

        /// <summary>
        ///     Scan stopped. <br />
        ///     Sets by Service.
        /// </summary>
        ScanStopped = 0x19,

        /// <summary>
        ///     Containes result of checking eligibility for incremental scan
        /// </summary>
        IncrementalScanChecked = 0x1A,

        /// <summary>
        ///     Autocheck stopped. <br />
        ///     Sets by Service.
        /// </summary>
        AutocheckStopped = 0x1B,

        /// <summary>
        /// RemoteScanResult is 0x1C, decimal 28, between AutocheckStopped 0x1B and ScanDone 0x1D.
        /// The numbers run without gaps through this block.
        /// </summary>
        RemoteScanResult = 0x1C,

        /// <summary>
        ///     Scan is done. <br />
        ///     Sets by Engine.
        /// </summary>
        ScanDone = 0x1D,

        /// <summary>
        ///     Autocheck is done. <br />
        ///     Sets by Engine.
        /// </summary>
        AutocheckDone = 0x1E,

        /// <summary>
        ///     Issue has been detected.
        /// </summary>
        IssueDetected = 0x1F,

        /// <summary>
        ///     Error occurred while scanning code.
        /// </summary>
        ScanErrorDetected = 0x20,

        /// <summary>
        ///     Error occurred while executing autocheck.
        /// </summary>
        AutocheckErrorDetected = 0x21,

        /// <summary>
        ///     Changes occurred while scanning.
        /// </summary>
        Delta = 0x22,

        /// <summary>
        ///     Information message from service.
        /// </summary>
        Info = 0x23,

        /// <summary>
        /// Information about progress of task autocheck job.
        /// </summary>
        AutocheckProgress = 0x24,

        /// <summary>
        /// Information about progress of task scanner job.
        /// </summary>
        Progress = 0x25,

        /// <summary>
        /// Warning message from service.
        /// </summary>
        Warning = 0x26,

        /// <summary>
        /// VFS differences between scans.
        /// </summary>
        VFS = 0x27,

        /// <summary>
        /// New node added to VFS.
        /// </summary>
        NodesAdded = 0x28,

        /// <summary>
        /// Error linked to node.
        /// </summary>
        NodeErrorLinked = 0x29,

        /// <summary>
        /// Issue linked to node.
        /// </summary>
        NodeIssueLinked = 0x2A,

        /// <summary>
        /// NodesIgnored, 0x2B = 43, sits among the node events from NodesAdded 0x28 to
        /// NodeLifeTimeStatusChanged 0x2D.
        /// </summary>
        NodesIgnored = 0x2B,

        /// <summary>
        /// Node's progress changed.
        /// </summary>
        NodeProgress = 0x2C,

        /// <summary>
        /// Node's lifetime status changed.
        /// </summary>
        NodeLifeTimeStatusChanged = 0x2D,

        /// <summary>
        /// RemoteScanDone is 0x2E = 46, a different value from ScanDone 0x1D, so a handler matching
        /// ScanDone does not receive it.
        /// </summary>
        RemoteScanDone = 0x2E,

        /// <summary>
        /// Ask to save settings in redis - System settings.
        /// </summary>
        SaveGlobalSettings = 0x2F,

        /// <summary>
        /// EnterpriseConnectionLost is 0x30 = 48, while EnterpriseConnectionRestored is 0xF8, so a
        /// numeric range check cannot cover all Enterprise members.
        /// </summary>
        EnterpriseConnectionLost = 0x30,

        /// <summary>
        /// Ask to save settings policies rules.
        /// </summary>
        SavePoliciesRules = 0x31,

        /// <summary>
        /// Ask to save settings sast rules.
        /// </summary>
        SaveSastRules = 0x32,

        /// <summary>
        /// Ask to save report templates settings.
        /// </summary>
        SaveReportTemplates = 0x33,

        /// <summary>
        /// Ask to get settings from redis - System settings.
        /// </summary>
        GetGlobalSettings = 0x34,

        /// <summary>
        /// EnterprisePullScanArtifacts is 0x35 and EnterprisePullScanArtifactsResult is 0x3E, nine
        /// apart, so the result number cannot be found by adding one.
        /// </summary>
        EnterprisePullScanArtifacts = 0x35,

        /// <summary>
        /// Ask to get settings from redis - policies rules.
        /// </summary>
        GetPoliciesRules = 0x36,

        /// <summary>
        /// Ask to get settings from redis - sast rules.
        /// </summary>
        GetSastRules = 0x37,

        /// <summary>
        /// GetSastRulesAll 0x38 is separate from GetSastRules 0x37; SastRulesAll is 0x53, next to
        /// SastRules 0x52.
        /// </summary>
        GetSastRulesAll = 0x38,

        /// <summary>
        /// Ask to get report templates from redis.
        /// </summary>
        GetReportTemplates = 0x39,

        /// <summary>
        /// Ask to get settings from redis - Scan settings.
        /// </summary>
        GetScanSettings = 0x3A,

        /// <summary>
        /// Ask to get Vulnerability Descriptions
        /// </summary>
        GetIssueDescriptions = 0x3B,

        /// <summary>
        /// Ask to get Issue Metadatas
        /// </summary>
        GetIssueMetadatas = 0x3C,

        /// <summary>
        /// Ask to get Core Issue Metadatas
        /// </summary>
        GetCoreIssueMetadatas = 0x3D,

        /// <summary>
        /// EnterprisePullScanArtifactsResult, 0x3E = 62, sits in the block of Get requests rather
        /// than the later Enterprise range.
        /// </summary>
        EnterprisePullScanArtifactsResult = 0x3E,

        /// <summary>
        /// Ask to get user pm-rules.
        /// </summary>
        GetUserPmRules = 0x3F,

        /// <summary>
        /// Ask to get user issues metadata.
        /// </summary>
        GetUserIssueMetadatas = 0x40,

        /// <summary>
        /// Ask to get user issues description.
        /// </summary>
        GetUserIssueDescriptions = 0x41,

        /// <summary>
        /// Ask to get project.
        /// </summary>
        GetProject = 0x42,

        /// <summary>
        /// Request next assistant tip.
        /// </summary>
        GetNextTip = 0x43,

        /// <summary>
        /// Ask to get projects count.
        /// </summary>
        GetProjectsCount = 0x44,

        /// <summary>
        /// Request sorted collection of projects using query.
        /// </summary>
        GetProjects = 0x45,

        /// <summary>
        /// Request scan result by Id.
        /// </summary>
        GetScanResult = 0x46,

        /// <summary>
        /// Request last scan result by ProjectId.
        /// </summary>
        GetLastScanResult = 0x47,

        /// <summary>
        /// Request preulast scan result by ProjectId.
        /// </summary>
        GetPreviousScanResult = 0x48,

        /// <summary>
        /// Request scan results sorted by query.
        /// </summary>
        GetScanResults = 0x49,

        /// <summary>
        /// Request scan result virtual file system.
        /// </summary>
        GetScanResultVFS = 0x4A,

        /// <summary>
        /// EnterpriseProjectName is 0x4B = 75, while EnterpriseGetProjectName comes later at 0x64 =
        /// 100.
        /// </summary>
        EnterpriseProjectName = 0x4B,

        /// <summary>
        /// Request issues.
        /// </summary>
        GetIssues = 0x4C,

        /// <summary>
        /// Notify Service that aucoapprove checkbox is checked/unchecked
        /// </summary>
        AutoApprovalStateChanged = 0x4D,

        /// <summary>
        /// Get errors for current scanresult.
        /// </summary>
        GetScanErrors = 0x4E,

        /// <summary>
        /// System settings response.
        /// </summary>
        GlobalSettings = 0x4F,

        /// <summary>
        /// Issues updated event.
        /// </summary>
        IssuesUpdatedData = 0x50,

        /// <summary>
        /// Policies rules in response.
        /// </summary>
        PoliciesRules = 0x51,

        /// <summary>
        /// Sast rules in response.
        /// </summary>
        SastRules = 0x52,

        /// <summary>
        /// SastRulesAll, 0x53 = 83, follows SastRules 0x52 in the response block.
        /// </summary>
        SastRulesAll = 0x53,

        /// <summary>
        /// Report templates response.
        /// </summary>
        ReportTemplates = 0x54,

        /// <summary>
        /// Scan settings in response.
        /// </summary>
        ScanSettings = 0x55,

        /// <summary>
        /// User pm-rules response.
        /// </summary>
        UserPmRules = 0x56,

        /// <summary>
        /// User issues metadata response.
        /// </summary>
        UserIssueMetadatas = 0x57,

        /// <summary>
        /// User issues description response.
        /// </summary>
        UserIssueDescriptions = 0x58,

        /// <summary>
        /// Response in available IssuesDescriptions
        /// </summary>
        IssueDescriptions = 0x59,

        /// <summary>
        /// Response in available IssuesMetadata
        /// </summary>
        IssueMetadatas = 0x5A,
        
        /// <summary>
        /// Response in available Core IssuesMetadata
        /// </summary>
        CoreIssueMetadatas = 0x5B,

        /// <summary>
        /// Assistant tip response.
        /// </summary>
        Tip = 0x5C,

        /// <summary>
        /// Project response.
        /// </summary>
        Project = 0x5D,

        /// <summary>
        /// Assistant statistics response.
        /// </summary>
        AssistantStatistics = 0x5E,

        /// <summary>
        /// Projects count response.
        /// </summary>
        ProjectsCount = 0x5F,

        /// <summary>
        /// Projects response.
        /// </summary>
        Projects = 0x60,

        /// <summary>
        /// Scan result response.
        /// </summary>
        ScanResult = 0x61,

        /// <summary>
        /// Scan results response.
        /// </summary>
        ScanResults = 0x62,

        /// <summary>
        /// Scan result virtual file system response.
        /// </summary>
        ScanResultVFS = 0x63,

        /// <summary>
        /// EnterpriseGetProjectName is 0x64 = 100. No member has 0x66, so a message carrying 102
        /// maps to no named type.
        /// </summary>
        EnterpriseGetProjectName = 0x64,

        /// <summary>
        /// Issues response.
        /// </summary>
        Issues = 0x65,

        /// <summary>
        /// Errors for current scanresult response.
        /// </summary>
        ScanErrors = 0x67,

        /// <summary>
        /// Scan errors updated event.
        /// </summary>
        ScanErrorsUpdated = 0x68,

        /// <summary>
        /// Ask to update given scanErrors entities in database.
        /// </summary>
        UpdateScanErrors = 0x69,

        /// <summary>
        /// Scan errors added event.
        /// </summary>
        ScanErrorsAdded = 0x6A,

        /// <summary>
        /// Ask to add given ScanError entities in database.
        /// </summary>
        AddScanErrors = 0x6B,

        /// <summary>
        /// Ask to add a pm-rule to database.
        /// </summary>
        AddUserPmRule = 0x6C,

        /// <summary>
        /// Ask to add a issue metadata to database.
        /// </summary>
        AddUserIssueMetadata = 0x6D,

        /// <summary>
        /// Ask to add issues metadata to database.
        /// </summary>
        AddUserIssueMetadatas = 0x6E,

        /// <summary>
        /// Ask to add a issue description to database.
        /// </summary>
        AddUserIssueDescription = 0x6F,

        /// <summary>
        /// Ask to add issue descriptions to database.
        /// </summary>
        AddUserIssueDescriptions = 0x70,

        /// <summary>
        /// Ask to add a new project to database.
        /// </summary>
        AddProject = 0x71,

        /// <summary>
        /// Ask to add a default project to database.
        /// </summary>
        AddDefaultProject = 0x72,

        /// <summary>
        /// Ask to add a scan settings to database.
        /// </summary>
        AddScanSettings = 0x73,

        /// <summary>
        /// Ask to add a virtual file system to database.
        /// </summary>
        AddVfs = 0x74,

        /// <summary>
        /// Event: VFS was sucsessfully added to database.
        /// </summary>
        VfsAdded = 0x75,

        /// <summary>
        /// Ask to add a scan result to database.
        /// </summary>
        AddScanResult = 0x76,

        /// <summary>
        /// Ask to add a new issue to database.
        /// </summary>
        AddIssue = 0x77,

        /// <summary>
        /// Ask to add new issues to database.
        /// </summary>
        AddIssues = 0x78,

        /// <summary>
        /// Event: requested vfs exists in the database.
        /// </summary>
        VfsExists = 0x79,

        /// <summary>
        /// Ask to delete a pm-rule from database.
        /// </summary>
        DeleteUserPmRule = 0x7A,

        /// <summary>
        /// Ask to delete a issue metadata from database.
        /// </summary>
        DeleteUserIssueMetadata = 0x7B,

        /// <summary>
        /// Ask to delete a issue description from database.
        /// </summary>
        DeleteUserIssueDescription = 0x7C,

        /// <summary>
        /// Ask to delete a project from database.
        /// </summary>
        DeleteProject = 0x7D,

        /// <summary>
        /// Ask to delete a scan settings from database.
        /// </summary>
        DeleteScanSettings = 0x7E,

        /// <summary>
        /// Ask to delete a scan result from database.
        /// </summary>
        DeleteScanResult = 0x7F,

        /// <summary>
        /// Ask to delete a issue from database.
        /// </summary>
        DeleteIssue = 0x80,

        /// <summary>
        /// Ask to update given pm-rule entity in database.
        /// </summary>
        UpdateUserPmRule = 0x81,

        /// <summary>
        /// Ask to update given issue metadata entity in database.
        /// </summary>
        UpdateUserIssueMetadata = 0x82,

        /// <summary>
        /// Ask to update given issue description entity in database.
        /// </summary>
        UpdateUserIssueDescription = 0x83,

        /// <summary>
        /// Ask to update given project entity in database.
        /// </summary>
        UpdateProject = 0x84,

        /// <summary>
        /// From here to 0x8C, each Get member is followed at the next number by the member with
        /// that prefix removed, e.g. GetProjectName 0x85 and ProjectName 0x86.
        /// </summary>
        GetProjectName = 0x85,

        ProjectName = 0x86,

        GetCorrectNameForNewProject = 0x87,

        CorrectNameForNewProject = 0x88,

        GetIsProjectByNameExists = 0x89,

        IsProjectByNameExists = 0x8A,

        GetIsProjectNameAvailable = 0x8B,

        IsProjectNameAvailable = 0x8C,

        /// <summary>
        /// UpdateProjectName, 0x8D = 141, has no member right after it named for its outcome;
        /// ProjectNameUpdated is at 0xAA.
        /// </summary>
        UpdateProjectName = 0x8D,

        /// <summary>
        /// Request assistant statistic.
        /// </summary>
        GetAssistantStatistics = 0x8E, 

        /// <summary>
        /// Ask to update given scan settings entity in database.
        /// </summary>
        UpdateScanSettings = 0x8F,

        /// <summary>
        /// Ask to update given scan result entity in database.
        /// </summary>
        UpdateScanResult = 0x90,

        /// <summary>
        /// Ask to update given issue entity in database.
        /// </summary>
        UpdateIssue = 0x91,

        /// <summary>
        /// Ask to update given issue entities in database.
        /// </summary>
        UpdateIssues = 0x92,

        /// <summary>
        /// Ask to update many issues state.
        /// </summary>
        UpdateIssuesState = 0x93,

        /// <summary>
        /// Event: Issues state was updated.
        /// </summary>
        IssuesStateUpdated = 0x94,

        /// <summary>
        /// Event: System settings were saved.
        /// </summary>
        GlobalSettingsSaved = 0x95,

        /// <summary>
        /// Notify asssistant client that there's important notification.
        /// </summary>
        AssistantNotification = 0x96,

        /// <summary>
        /// Event: policies rules settings were saved.
        /// </summary>
        PoliciesRulesSaved = 0x97,

        /// <summary>
        /// Event: sast rules settings were saved.
        /// </summary>
        SastRulesSaved = 0x98,

        /// <summary>
        /// Event: report templates settings were saved.
        /// </summary>
        ReportTemplatesSaved = 0x99,

        /// <summary>
        /// Event: pm-rule succesfully added.
        /// </summary>
        UserPmRuleAdded = 0x9A,

        /// <summary>
        /// Event: pm-rule succesfully updated.
        /// </summary>
        UserPmRuleUpdated = 0x9B,

        /// <summary>
        /// Event: pm-rule succesfully deleted.
        /// </summary>
        UserPmRuleDeleted = 0x9C,

        /// <summary>
        /// Event: issue metadata succesfully added.
        /// </summary>
        UserIssueMetadataAdded = 0x9D,

        /// <summary>
        /// Event: issue metadata succesfully added.
        /// </summary>
        UserIssueMetadatasAdded = 0x9E,

        /// <summary>
        /// Event: issue metadata succesfully updated.
        /// </summary>
        UserIssueMetadataUpdated = 0x9F,

        /// <summary>
        /// Event: issue metadata succesfully deleted.
        /// </summary>
        UserIssueMetadataDeleted = 0xA0,

        /// <summary>
        /// Event: issue description succesfully added.
        /// </summary>
        UserIssueDescriptionAdded = 0xA1,

        /// <summary>
        /// Event: issue description succesfully added.
        /// </summary>
        UserIssueDescriptionsAdded = 0xA2,

        /// <summary>
        /// Event: issue description succesfully updated.
        /// </summary>
        UserIssueDescriptionUpdated = 0xA3,

        /// <summary>
        /// Event: issue description succesfully deleted.
        /// </summary>
        UserIssueDescriptionDeleted = 0xA4,

        /// <summary>
        /// Event: project succesfully created.
        /// </summary>
        ProjectCreated = 0xA5,

        /// <summary>
        /// Event: projects count changed.
        /// </summary>
        ProjectsCountChanged = 0xA6,

        /// <summary>
        /// Event: project succesfully removed.
        /// </summary>
        ProjectRemoved = 0xA7,

        /// <summary>
        /// Event: project succesfully added.
        /// </summary>
        ProjectAdded = 0xA8,

        /// <summary>
        /// Event: project succesfully updated.
        /// </summary>
        ProjectUpdated = 0xA9,

        /// <summary>
        /// ProjectNameUpdated is 0xAA = 170. No member has 0xAB, so ProjectDeleted follows at 0xAC.
        /// </summary>
        ProjectNameUpdated = 0xAA,

        /// <summary>
        /// Event: project succesfully deleted.
        /// </summary>
        ProjectDeleted = 0xAC,

        /// <summary>
        /// Event: scan settings succesfully added.
        /// </summary>
        ScanSettingsAdded = 0xAD,

        /// <summary>
        /// Event: scan settings succesfully updated.
        /// </summary>
        ScanSettingsUpdated = 0xAE,

        /// <summary>
        /// Event: scan settings succesfully deleted.
        /// </summary>
        ScanSettingsDeleted = 0xAF,

        /// <summary>
        /// Event: scan result succesfully added.
        /// </summary>
        ScanResultAdded = 0xB0,

        /// <summary>
        /// Event: scan result succesfully updated.
        /// </summary>
        ScanResultUpdated = 0xB1,

        /// <summary>
        /// Event: scan result deletion performed by backend in background (async operation). <br />
        /// </summary>
        ScanResultDeletedOperationDone = 0xB2,

        /// <summary>
        /// Event: scan result succesfully deleted. <br />
        /// </summary>
        ScanResultRemoved = 0xB3,

        /// <summary>
        /// Event: issue succesfully added.
        /// </summary>
        IssueAdded = 0xB4,

        /// <summary>
        /// Event: issue succesfully updated.
        /// </summary>
        IssueUpdated = 0xB5,

        /// <summary>
        /// Event: issues succesfully updated.
        /// </summary>
        IssuesUpdated = 0xB6,

        /// <summary>
        /// Event: issue succesfully deleted.
        /// </summary>
        IssueDeleted = 0xB7,

        /// <summary>
        /// Event: issues info succesfully updated.
        /// </summary>
        IssuesInfoUpdated = 0xB8,

        /// <summary>
        /// Event: issues succesfully added.
        /// </summary>
        IssuesAdded = 0xB9,

        /// <summary>
        /// Event: issue metadata succesfully detected during scanning.
        /// </summary>
        UserIssueMetadataDetected = 0xBA, 

        /// <summary>
        /// Event: issue description succesfully detected during scanning.
        /// </summary>
        UserIssueDescriptionDetected = 0xBB,

        /// <summary>
        /// Event: BlackBox scanner ask to set proxy url
        /// </summary>
        DecryptBlackBox = 0xBC,

        /// <summary>
        /// BlackBoxSettings is 0xBD = 189, right after DecryptBlackBox 0xBC.
        /// </summary>
        BlackBoxSettings = 0xBD,

        /// <summary>
        /// Event: Ask to save or update report template
        /// </summary>
        SaveReportTemplate = 0xBE,

        /// <summary>
        /// Request report parameters by scanResultId
        /// </summary>
        GetReportParameters = 0xBF,

        /// <summary>
        /// Report parameters in response
        /// </summary>
        ReportParameters = 0xC0,

        /// <summary>
        /// Ask to add report parameters
        /// </summary>
        AddReportParameters = 0xC1,

        /// <summary>
        /// ReportParametersAdded 0xC2 follows AddReportParameters 0xC1. From here, most
        /// undocumented members come as a command followed by its event at the next number.
        /// </summary>
        ReportParametersAdded = 0xC2,

        ReportTemplateSaved = 0xC3,

        /// <summary>
        /// ReportTemplateDeleted 0xC4 comes before DeleteReportTemplate 0xC5, so here the event
        /// precedes the command.
        /// </summary>
        ReportTemplateDeleted = 0xC4,

        DeleteReportTemplate = 0xC5,

        CreateScanResultDifferenceFile = 0xC6,

        ScanResultDifferenceFileCreated = 0xC7,

        UpdateScanResultStatistic = 0xC8,

        ScanResultStatisticUpdated = 0xC9,

        UpdateScanProgress = 0xCA,

        ScanProgressUpdated = 0xCB,

        GetVulnerabilityDescriptionsByKeys = 0xCC,
        
        VulnerabilityDescriptions = 0xCD,

        CleanUpScanResults = 0xCE,

        CleanUpScanResultsDone = 0xCF,

        /// <summary>
        /// ShutdownLogging 0xD0 = 208 and ResumeLogging 0xD1 = 209 are two opposite commands rather
        /// than a request and its reply.
        /// </summary>
        ShutdownLogging = 0xD0,

        ResumeLogging = 0xD1,

        /// <summary>
        /// GetFormattedScanErrors, 0xD2 = 210, is distinct from GetScanErrors 0x4E, whose response
        /// is ScanErrors 0x67.
        /// </summary>
        GetFormattedScanErrors = 0xD2,

        /// <summary>
        /// Members from 0xD3 to 0xE2 come in pairs of a command and its outcome at consecutive
        /// numbers, e.g. EnterpriseAuthorize 0xD3 and EnterpriseAuthorizationResult 0xD4.
        /// </summary>
        EnterpriseAuthorize = 0xD3,

        EnterpriseAuthorizationResult = 0xD4,

        EnterpriseCreateProject = 0xD5,

        EnterpriseProjectCreationResult = 0xD6,

        EnterpriseGetSortedProjects = 0xD7,

        EnterpriseSortedProjects = 0xD8,

        /// <summary>
        /// UpdateIssueState 0xD9 is a different id from UpdateIssuesState 0x93.
        /// </summary>
        UpdateIssueState = 0xD9,

        IssueStateUpdated = 0xDA,

        EnterpriseCompleteProjectConfiguration = 0xDB,

        EnterpriseProjectConfigurationCompleted = 0xDC,

        EnterpriseCancelProjectDownloading = 0xDD,

        EnterpriseProjectDownloadingCanceled = 0xDE,

        EnterpriseMapToProject = 0xDF,

        EnterpriseMappedToProject = 0xE0,

        EnterpriseUnmapFromProject = 0xE1,

        EnterpriseUnmappedFromProject = 0xE2,

        /// <summary>
        /// No members use 0xE3 to 0xE6; the list resumes at 0xE7 = 231.
        /// </summary>
        TryInitializeEnterpriseIntegration = 0xE7,

        EnterpriseCheckForStatusesSyncConflicts = 0xE8,

        EnterpriseGetServerVersion = 0xE9,

        EnterpriseServerVersion = 0xEA,

        EnterpriseGetState = 0xEB,

        EnterpriseIntegrationInfo = 0xEC,

        EnterpriseGetUserInfo = 0xED,

        EnterpriseUserInfo = 0xEE,

        /// <summary>
        /// LightInitialize, 0xEF, sits inside the Enterprise range without the Enterprise prefix;
        /// Initialize is 0x2.
        /// </summary>
        LightInitialize = 0xEF,

        /// <summary>
        /// EnterpriseCheckForStatusesSyncConflicts is 0xE8, and this check result is 0xF0, eight
        /// numbers later.
        /// </summary>
        EnterpriseStatusesSyncConflictsCheckResult = 0xF0,

        EnterpriseDownloadProjectSources = 0xF1,

        EnterpriseProjectSourcesDownloaded = 0xF2,

        EnterpriseDownloadingProjectSourcesProgress = 0xF3,

        EnterpriseUnpackingProjectSourcesProgress = 0xF4,

        EnterpriseInitializeProjectMap = 0xF5,

        EnterpriseProjectMapInfo = 0xF6,

        EnterpriseUnauthorized = 0xF7,

        /// <summary>
        /// EnterpriseConnectionRestored is 0xF8 = 248, far from EnterpriseConnectionLost at 0x30.
        /// </summary>
        EnterpriseConnectionRestored = 0xF8,

        EnterpriseGetScanSettings = 0xF9,

        EnterpriseScanSettings = 0xFA,

        EnterpriseDoSignOut = 0xFB,

        EnterpriseSignedOut = 0xFC,

        EnterpriseUserInfoUpdated = 0xFD,

        EnterpriseDeleteProject = 0xFE,

        /// <summary>
        /// EnterpriseProjectDeleted is 0xFF = 255, the largest value a byte holds; everything after
        /// it needs the wider uint base.
        /// </summary>
        EnterpriseProjectDeleted = 0xFF,

        /// <summary>
        /// 0x100 = 256 starts the values that do not fit in a single byte.
        /// </summary>
        EnterprisePushScanArtifacts = 0x100,

        EnterprisePushScanArtifactsResult = 0x101,

        EnterpriseUpdateProjectSources = 0x102,

        EnterpriseUpdateProjectSourcesResult = 0x103,

        EnterpriseCheckForScanArtifactsSyncConflicts = 0x104,

        EnterpriseScanArtifactsSyncConflictsResult = 0x105,

        /// <summary>
        /// RemoteScanDequeued 0x106 and RemoteScanEnqueued 0x109 have their own numbers, apart from
        /// ScanDequeued 0xD and ScanEnqueued 0x6.
        /// </summary>
        RemoteScanDequeued = 0x106,

        MappedProjectScanDone = 0x107,

        RemoteProjectScanProgress = 0x108,

        RemoteScanEnqueued = 0x109,

        /// <summary>
        /// StopRemoteScan 0x10A is separate from StopScan 0x13, and StopRemoteScanResult follows at
        /// 0x10B.
        /// </summary>
        StopRemoteScan = 0x10A,

        StopRemoteScanResult = 0x10B,

        ComponentsGraphGenerated = 0x10C,

        /// <summary>
        /// GetBranches 0x10D is followed by Branches 0x10E, and GetWorkingBranch 0x10F by Branch
        /// 0x110.
        /// </summary>
        GetBranches = 0x10D,

        Branches = 0x10E,

        GetWorkingBranch = 0x10F,

        Branch = 0x110,

        /// <summary>
        /// ProjectCacheRequested is 0x111 = 273 and ProjectCachePrepared is 0x112 = 274.
        /// </summary>
        ProjectCacheRequested = 0x111,

        ProjectCachePrepared = 0x112,

        /// <summary>
        /// EnterpriseIntegrationDataChanged, 0x113 = 275, is the highest value. New members go
        /// above it so existing numbers stay fixed.
        /// </summary>
        EnterpriseIntegrationDataChanged = 0x113,
    }
}
