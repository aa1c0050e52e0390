/*
 * Runs the command-line side of a scan against the server: it loads or creates a project, pushes
 * its settings, sources and policies, starts a scan, waits for it to end, and turns the outcome
 * into a numeric exit code. Waiting combines one-second polling of the cached status service with
 * server notifications. The handlers share _scanFinished, _finishReason and _cancellation with the
 * wait loop, and the finish handler is made single-run through _finishHandlerLock and
 * _finishHandlerTask. _project and _scanResultId must be set before subscribing, because every
 * subscription and handler is keyed or filtered by them. Other entry points print the status of an
 * existing scan, list scans, replace policies or rebuild reports, and reuse the same wait,
 * statistics and exit-code helpers.
 */
using AI.Common.PathUtils;
using AI.Domain.API.Error;
using AI.Domain.Exceptions;
using AI.Domain.Scan.Enums;
using AI.Domain.ScanScheduler;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using AI.Enterprise.Contracts.ApiException;
using AI.Enterprise.Models.Mailing;
using AI.Enterprise.Models.Progress;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems;
using AI.Enterprise.Models.Scan.Error;
using AI.Enterprise.Models.Scan.Error.ErrorBaseModels;
using AI.Enterprise.BlackBox.Contracts;
using AI.Enterprise.Models.ScanResult;
using AI.Enterprise.Models.ScanScheduler;
using AI.Enterprise.Models.Tags;
using AI.Enterprise.Notifications.Messages.FileContent;
using AI.Enterprise.Notifications.Messages.Project;
using AI.Enterprise.Notifications.Messages.Scan;
using AI.Enterprise.Notifications.Messages.ScanScheduler;
using AI.License.Common;
using AI.ScanAgent.Cli.Services;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Helpers;
using AI.ScanAgent.Common.Interfaces;
using AutoMapper;
using Messages.Common.ProgrammingLanguageDetector;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanError;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.SecurityPolicies;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common.Extensions;
using Environment = System.Environment;

namespace AI.ScanAgent.Cli.Processors
{
    internal partial class FlowProcessor : IFlowProcessor
    {
        /// <summary>
        /// Extra key/value pairs forwarded unchanged both when a scan is started and when reports
        /// are created for an existing scan.
        /// </summary>
        private readonly IReadOnlyCollection<KeyValuePair<string, string>> _additionalParameters;
        private readonly ILogger _logger;
        private readonly ApiClientFacade _apiFacade;
        private readonly ILicenseService _licenseService;
        private readonly LicenseValidator _licenseValidator;
        private readonly CachedScanStatusService _cachedScanStatusService;
        /// <summary>
        /// Project settings read from the server; RunByProjectNameAsync turns its Languages into
        /// licence groups before starting a scan, and project creation refreshes it after the
        /// project exists.
        /// </summary>
        private ProjectSettingsModel _projectSettings;
        /// <summary>
        /// Set by the ScanCompleted, dequeue, stop and project-deleted handlers and by StopAsync;
        /// the wait loop stops as soon as it sees true.
        /// </summary>
        private bool _scanFinished;
        /// <summary>
        /// Guards only the creation of _finishHandlerTask, so a notification and the polling loop
        /// that finish at the same moment share one handler run.
        /// </summary>
        private readonly object _finishHandlerLock = new object();
        /// <summary>
        /// Null until the finish handler first starts; every later caller gets this same task
        /// instead of a new run.
        /// </summary>
        private Task _finishHandlerTask;
        private bool _projectWasCreatedByParam;
        /// <summary>
        /// Guid default means no scan is known yet; the subscribe and unsubscribe methods skip all
        /// scan-specific channels in that case.
        /// </summary>
        private Guid _scanResultId;
        private ProjectModel _project;
        /// <summary>
        /// Holds the interrupt that ended the wait; WaitScanFinishAsync rethrows it after
        /// unsubscribing. Dequeue and stop handlers keep the first reason, while project deletion
        /// overwrites any earlier one.
        /// </summary>
        private Exception _finishReason;
        private readonly bool _noWait;
        private readonly bool _isIncremental;
        private readonly SystemPath _politicsPath;
        private readonly SystemPath _scanDirectory;
        private readonly SystemPath _fileExclusions;
        private readonly IReadOnlyCollection<string> _reports;
        private readonly SystemPath _reportsFolder;
        /// <summary>
        /// Cancelled by each interrupt handler (dequeue, agent stop, project deletion); one source
        /// lives for the whole processor, so once cancelled it stays cancelled.
        /// </summary>
        private readonly CancellationTokenSource _cancellation;
        /// <summary>
        /// Starts as true; GetScanExitCodeAsync turns false into 60 when the scan has errors and 10
        /// when it has none.
        /// </summary>
        private bool _policyApproved = true;
        private readonly IMapper _mapper;
        public string ServerHost { get; set; }

        public FlowProcessor(ILogger logger,
                             ApiClientFacade apiFacade,
                             bool noWait,
                             IReadOnlyCollection<KeyValuePair<string, string>> additionalParameters,
                             bool isIncremental,
                             SystemPath scanDirectory,
                             SystemPath fileExclusions,
                             SystemPath politicsPath,
                             IReadOnlyCollection<string> reports,
                             SystemPath reportsFolder,
                             ILicenseService licenseService,
                             IMapper mapper,
                             CachedScanStatusService cachedScanStatusService,
                             LicenseValidator licenseValidator)
        {
            // A null logger falls back to the no-op logger, so no logging call in the class needs
            // a null check.
            _logger = logger ?? NullLogger.Instance;
            _apiFacade = apiFacade;
            _noWait = noWait;
            _additionalParameters = additionalParameters;
            _isIncremental = isIncremental;
            _scanDirectory = scanDirectory;
            _fileExclusions = fileExclusions;
            _politicsPath = politicsPath;
            _reports = reports;
            _reportsFolder = reportsFolder;
            _licenseService = licenseService;
            // A fresh token source per processor; only the interrupt handlers cancel it.
            _cancellation = new CancellationTokenSource();
            _mapper = mapper;
            _cachedScanStatusService = cachedScanStatusService;
            _licenseValidator = licenseValidator;
        }

        /// <summary>
        /// Full scan flow: load the project, refuse if it is already queued, refresh sources, check
        /// language licences, start the scan, then either return at once (noWait) or wait and
        /// compute the exit code. Returns 31 when the project is already scanning, 28, 34 or 1000
        /// for start-up API errors, 0 for upload-only or noWait runs, else the scan's exit code.
        /// </summary>
        public async Task<int> RunByProjectNameAsync(string projectName, bool createProjectIfNotExist, bool usedAiprojSettingsFile = false, bool onlyUpload = false)
        {
            await LoadProjectAsync(projectName, createProjectIfNotExist);
            // Reads _project.Id, so it has to come after the project load; any queue entry for the
            // project counts, whatever its status.
            var projectAlreadyScanning = await IsProjectAlreadyScanningAsync(_project.Id);

            if (projectAlreadyScanning)
            {
                // Same code as the server's ProjectScanningAlreadyInProgress answer below, so a
                // caller sees one code whether the local queue check or the server refuses.
                return 31;
            }

            // Passed CancellationToken.None, so the interrupt handlers cancelling _cancellation do
            // not stop the source refresh.
            await RefreshSourcesAsync(usedAiprojSettingsFile, CancellationToken.None);

            // The licence is refreshed first so the language check below runs against current
            // licence data, not a stale copy.
            await _licenseService.RefreshAsync();
            var languages = _projectSettings.Languages.Select(x => x.ToProgrammingLanguageGroup()).ToArray();
            await _licenseValidator.ValidateLanguagesLicencesAsync(languages);

            // Upload-only mode ends here after sources and licences have been handled, never
            // starting a scan, and reports success.
            if (onlyUpload)
            {
                Console.WriteLine("Scan is disabled, all done");
                return 0;
            }

            try
            {
                // Incremental mode is fixed at construction; the same flag decides every scan
                // started by this processor.
                var scanType = _isIncremental ? ScanType.Incremental : ScanType.Full;
                
                var scanResultId = await _apiFacade.ScanApiClient.StartScanAsync(_project.Id, scanType, _additionalParameters);
                // Stored in the field because the subscriptions, the status cache and report
                // download all identify the scan by it.
                _scanResultId = scanResultId;
            }
            catch (EnterpriseApiException e)
            {
                // Only EnterpriseApiException is mapped; any other exception from StartScanAsync
                // leaves the method unhandled. Example: no active agents logs an error and returns
                // 28.
                switch (e.ErrorModel.ErrorCode)
                {
                    case ApiErrorType.ScanAgentNotFound:
                        _logger.LogError("No active scan agents are found");
                        return 28;
                    case ApiErrorType.ProjectScanningAlreadyInProgress:
                        _logger.LogError("Scan for project {} is already running", projectName);
                        return 31;
                    case ApiErrorType.NoSelectedScanModules:
                        _logger.LogError("No selected scan modules in project settings");
                        return 34;
                    // Unknown API error codes log the server message and collapse into the generic
                    // code 1000.
                    default: 
                        _logger.LogError(e.Message);
                        return 1000;
                }
            }

            _logger.LogInformation("The scan is sent to the queue");

            if (_noWait)
            {
                // The :N format prints each Guid as 32 hex digits without hyphens, ready to paste
                // into a later --status call.
                Console.WriteLine($"You have started the asynchronous scan\nCheck the scan status with --status --project-id {_project.Id:N} --scan-result-id {_scanResultId:N}");
                return 0;
            }

            // Must precede WaitScanFinishAsync, whose stage polling reads the scan result from
            // this cache.
            _cachedScanStatusService.Initialize(_project.Id, _scanResultId);
            var scanResult = await WaitScanFinishAsync();
            return await GetScanExitCodeAsync(scanResult);
        }

        /// <summary>
        /// The exit code of a finished scan, from its stage, its errors and the policy state.
        /// </summary>
        private async Task<int> GetScanExitCodeAsync(ScanResultModel scanResult)
        {
            // Errors are fetched before the stage check, so this request is made even for an
            // aborted scan. Order of decisions: Aborted gives 100 whatever the errors; with
            // errors, Failed maps through GetExitCodeByErrors, a refused policy gives 60, a
            // ScanAgentError gives its own code, anything else 6; without errors a refused policy
            // gives 10, else 0.
            var errors = await _apiFacade.ProjectApiClient.GetScanErrorsAsync(_project.Id, scanResult.Id);
            
            if (scanResult.Progress.Stage == Stage.Aborted)
            {                
                return 100;
            }
            
            if (errors.Any())
            {
                foreach (var error in errors)
                {
                    // Only entries at or below ErrorLevel.Error in the enum order, or flagged
                    // critical, are logged; the others still count for the exit code below.
                    if (error.Level <= ErrorLevel.Error || error.IsCritical)
                    {
                        _logger.LogError("Error type: {}", error.ErrorType);

                        if (error.ErrorType == "CoreNotFound")
                        {
                            // The cast relies on a CoreNotFound entry carrying a
                            // CoreNotFoundErrorModel payload; another payload type would throw
                            // InvalidCastException.
                            _logger.LogError("Core: {}", ((CoreNotFoundErrorModel)error.Error).CoreType);
                        }

                        _logger.LogDebug("Error message: \"{}\"", error.Message);
                    }
                }

                if (scanResult.Progress.Stage == Stage.Failed)
                {
                    return GetExitCodeByErrors(errors);
                }

                if (!_policyApproved)
                {
                    return 60;
                }
                
                // Unlike GetExitCodeByErrors, this takes the first ScanAgentError of any level, so
                // a lower-level agent error still supplies its exit code for a non-failed scan.
                var scanAgentError = errors.FirstOrDefault(error => error.ErrorType == "ScanAgentError");
                if (scanAgentError != null)
                {
                    return ((ScanAgentErrorModel)scanAgentError.Error).ExitCode;
                }

                // Example: a completed scan with one non-agent error entry and an approved policy
                // ends here with 6.
                return 6;
            }

            if (!_policyApproved)
            {
                return 10;
            }
            
            return 0;
        }

        private async Task<bool> IsProjectAlreadyScanningAsync(Guid projectId)
        {
            var scanQueueItems = await _apiFacade.ScanApiClient.GetScanQueueAsync();
            // A single queue entry for the same project is enough; the scan result id is not
            // compared.
            var projectAlreadyScanning = scanQueueItems.Any(x => x.ProjectId == projectId);
            return projectAlreadyScanning;
        }

        /// <summary>
        /// Subscribes first, then polls every second until a handler sets _scanFinished or the
        /// polled stage reports finished; every 30 polls it prints agent, queue and progress
        /// information unless an interrupt is already recorded. After unsubscribing it rethrows a
        /// recorded interrupt, or else fetches the final result, makes sure the finish handler has
        /// run, and prints the statistics.
        /// </summary>
        private async Task<ScanResultModel> WaitScanFinishAsync()
        {
            _logger.LogInformation("Waiting");
            
            await SubscribeOnNotificationsAsync();
            int secondsCount = 0;
            // One poll before the loop, so a scan that is already finished skips the delay
            // entirely.
            var lastScanStage = await GetCurrentScanStageAsync();

            while (!_scanFinished && !lastScanStage.IsFinished())
            {
                await Task.Delay(1000);
                
                lastScanStage = await GetCurrentScanStageAsync();
                secondsCount++;

                // Counts poll cycles, not wall time: each cycle is one second of delay plus the
                // status call, so the report comes roughly every 30 seconds or more.
                if (secondsCount == 30 && _finishReason == null)
                {
                    await PrintCurrentScanInfoAsync();
                    secondsCount = 0;
                }
            }

            // Unsubscribing before the throw keeps the handlers from firing after the wait has
            // ended, on both the interrupt and the normal path.
            await UnsubscribeOnNotificationsAsync();

            if (_finishReason != null)
            {
                throw _finishReason;
            }

            var scanResult = await _apiFacade.ProjectApiClient.GetScanResultAsync(_project.Id, _scanResultId);

            // Covers the case where polling saw the finished stage before the ScanCompleted
            // notification arrived; if that notification is being handled too, the once-wrapper
            // hands back the same task.
            if (!_scanFinished)
            {
                await RunScanFinishedHandlerOnceAsync(scanResult);
            }

            await PrintScanResultStatisticAsync(scanResult.Statistic);

            return scanResult;
        }
        
        private Task RunScanFinishedHandlerOnceAsync(ScanResultModel scanResult)
        {
            lock (_finishHandlerLock)
            {
                // The first caller starts the handler and stores its task; later callers, from the
                // notification or the wait loop, get the stored task and await the same run.
                return _finishHandlerTask ??= OnScanFinishedHandlerAsync(scanResult);
            }
        }

        private async Task<Stage> GetCurrentScanStageAsync()
        {
            var scanResult = await _cachedScanStatusService.GetScanResultAsync();
            // A missing cached result becomes Stage.Unknown rather than a null dereference, and
            // the wait loop just polls again.
            return scanResult?.Progress.Stage ?? Stage.Unknown;
        }

        /// <summary>
        /// Builds the requested reports of an existing scan and downloads them, without starting a
        /// scan; the exit code is the one the scan would have ended with.
        /// </summary>
        public async Task<int> RunByScanResultAsync(Guid projectId, Guid scanResultId, SystemPath scanTarget, bool incremental)
        {
            // A null project or scan result both end with code 4 before anything is built.
            _project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectId);
            _scanResultId = scanResultId;
            var scanResult = _project == null ? null : await _apiFacade.ProjectApiClient.GetScanResultAsync(_project.Id, _scanResultId);
            if (scanResult == null)
            {
                _logger.LogError("The scan result {} of the project {} is not found", scanResultId, projectId);
                return 4;
            }

            // Reports are requested on the server before the finish handler runs, since that
            // handler is called directly here, not through the once-wrapper.
            await _apiFacade.StoreClient.CreateReportsAsync(_project.Id, _scanResultId, _additionalParameters, CancellationToken.None);
            await OnScanFinishedHandlerAsync(scanResult);
            await PrintScanResultStatisticAsync(scanResult.Statistic);
            return await GetScanExitCodeAsync(scanResult);
        }

        /// <summary>
        /// Prints the scans of the project: id, date, stage and statistics of each.
        /// </summary>
        public async Task<int> RunListScansAsync(string projectName)
        {
            try
            {
                // Only ProjectNameNotFound is turned into ProjectNotFoundException; other API
                // errors propagate unchanged.
                _project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectName);
            }
            catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ProjectNameNotFound)
            {
                throw new ProjectNotFoundException($"The \"{projectName}\" project is not found", ex);
            }

            foreach (var scan in await _apiFacade.ProjectApiClient.GetScanResultsAsync(_project.Id))
            {
                var statistic = scan.Statistic;
                // One line per scan: id without hyphens, local-format date, stage, scanned/total
                // files, severity counts and policy state.
                Console.WriteLine($"{scan.Id:N} {scan.ScanDate:yyyy-MM-dd HH:mm:ss} {scan.Progress.Stage} files: {statistic.FilesScanned}/{statistic.FilesTotal} " +
                                  $"high: {statistic.High} medium: {statistic.Medium} low: {statistic.Low} potential: {statistic.Potential} policy: {statistic.PolicyState}");
            }

            return 0;
        }

        public Task<int> RunExportProjectSettingsAsync(string projectName, SystemPath fileName)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Builds an extended settings model from the settings file (not temporary, no sources
        /// yet), fills languages by detection when the file gives none, resolves the mail profile,
        /// creates the project, then saves analysis rules, policies and tags only when the file
        /// asks for them. API errors inside become specific exceptions; the final settings fetch
        /// sits outside the try, so its API errors propagate unchanged.
        /// </summary>
        private async Task CreateProjectInternalAsync(AiprojSettingsFile settingsFile)
        {
            try
            {
                var extendedSettingsModel = new ExtendedProjectSettingsModel
                {
                    IsTemp = false,
                    HasSources = false
                }; 
                // The mapper writes onto the already created instance, keeping IsTemp and
                // HasSources unless the mapping sets them itself.
                extendedSettingsModel = _mapper.Map(settingsFile, extendedSettingsModel);
                if (extendedSettingsModel.CommonSettings.Languages.IsNullOrEmpty())
                {
                    await SetupAutoDetectedLanguagesAsync(extendedSettingsModel);
                }
                
                // A named mail profile is looked up to get its id; otherwise mailing is replaced
                // by a disabled block that keeps only the recipients from the file, or an empty
                // list.
                if (settingsFile.MailingProjectSettings?.MailProfileName != null)
                {
                    var mailProfileModel =
                        await _apiFacade.ProjectApiClient.GetMailProfileByNameAsync(settingsFile
                            .MailingProjectSettings.MailProfileName);
                    extendedSettingsModel.CommonSettings.ReportAfterScan.MailProfileId = mailProfileModel.Id;
                }
                else
                {
                    extendedSettingsModel.CommonSettings.ReportAfterScan =
                        new MailingProjectSettingsModel
                        {

                            Enabled = false, MailProfileId = null,
                            EmailRecipients = settingsFile.MailingProjectSettings?.EmailRecipients ?? []
                        };
                }

                var projectId =
                    await _apiFacade.ProjectApiClient.CreateProjectWithExtendedSettingsAsync(extendedSettingsModel,
                        cancellationToken: default);

                // Rules are saved only when at least one flag is set; with both false the new
                // project keeps whatever defaults the server gives it.
                if (settingsFile.UseCustomPmRules || settingsFile.UseSastRules)
                {
                    var analysisRules = new AnalysisRulesModel
                    {
                        PmRules = new PmRulesBaseModel { UseRules = settingsFile.UseCustomPmRules },
                        SastRules = new SastRulesModel { UseRules = settingsFile.UseSastRules }
                    };
                    await _apiFacade.ProjectApiClient.SaveAnalysisRulesAsync(projectId, analysisRules);
                }
                
                if (settingsFile.UseSecurityPolicies)
                {
                    var securityPoliciesModel = new SecurityPoliciesModel
                    {
                        CheckSecurityPolicyAccordance = settingsFile.UseSecurityPolicies,
                        SecurityPolicies = string.Empty
                    };
                    await _apiFacade.ProjectApiClient.SavePoliciesRulesAsync(projectId, securityPoliciesModel);
                }

                await UpdateProjectTagsIfPassedAsync(settingsFile, projectId);
                

                // Re-reading the project replaces _project with the server's own view, including
                // the id the later steps use.
                var projectModel = await _apiFacade.ProjectApiClient.GetProjectAsync(projectId);

                _project = projectModel;
            }
            catch (EnterpriseApiException ex)
            {
                throw CastToSpecificException(ex);
            }

            _logger.LogInformation("The project is created");

            // Stored so the licence check in RunByProjectNameAsync sees the languages the server
            // actually saved.
            var projectSettingsModel = await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(_project.Id);
            _projectSettings = projectSettingsModel;
        }

        private async Task UpdateProjectTagsIfPassedAsync(AiprojSettingsFile settingsFile, Guid projectId)
        {
            // A null or empty tag list makes no call at all, so existing tags on the project are
            // left as they are.
            if (settingsFile.Tags is not null && settingsFile.Tags.Any())
            {
                var tags = settingsFile.Tags.Select(tag => new TagModel
                    {
                        Type = tag.Type,
                        Value = tag.Value,
                    })
                    .ToList()
                    .ToReadOnlyCollection();
                
                await _apiFacade.ProjectApiClient.UpdateProjectTagsAsync(projectId, tags);
            }
        }

        private void SetupLanguageSpecificDefaultSettings(ExtendedProjectSettingsModel settingsModel)
        {
            // Core defaults come from a fresh ScanSettings, and each language block below is
            // mapped from them only when it is still null, so values already mapped from the
            // settings file are kept. Example: languages Cs and Bash fill DotNetSettings and
            // PmTaintSettings when those are null.
            var defaultScanSettings = ScanSettingsDefaults.SetDefaultsCoreSettings(new ScanSettings());

            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Cs))
            {
                settingsModel.CommonSettings.DotNetSettings ??=
                    _mapper.Map<DotNetSettingsModel>(defaultScanSettings.DotNetSettings);
            }

            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.VbDotNet))
            {
                settingsModel.CommonSettings.JsaDotNetSettings ??=
                    _mapper.Map<JsaDotNetSettingsModel>(defaultScanSettings.JsaDotNetSettings);
            }
            
            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Go))
            {
                settingsModel.CommonSettings.GoSettings ??= _mapper.Map<GoSettingsModel>(defaultScanSettings.GoSettings);
            }

            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Js))
            {
                settingsModel.CommonSettings.JavaScriptSettings ??=
                    _mapper.Map<JavaScriptSettingsModel>(defaultScanSettings.JavaScriptSettings);
            }

            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Java))
            {
                settingsModel.CommonSettings.JavaSettings ??=
                    _mapper.Map<JavaSettingsModel>(defaultScanSettings.JavaSettings);
            }

            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Php))
            {
                settingsModel.CommonSettings.PhpSettings ??=
                    _mapper.Map<PhpSettingsModel>(defaultScanSettings.PhpSettings);
            }

            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Python))
            {
                settingsModel.CommonSettings.PythonSettings ??=
                    _mapper.Map<PythonSettingsModel>(defaultScanSettings.PythonSettings);
            }

            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Ruby))
            {
                settingsModel.CommonSettings.RubySettings ??=
                    _mapper.Map<RubySettingsModel>(defaultScanSettings.RubySettings);
            }

            // PmTaint settings are filled for any of these script languages, or for JavaScript
            // only when the default JavaScript settings have taint analysis turned on.
            if (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Bash) ||
                settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Cypher) ||
                settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Julia) ||
                settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Perl) ||
                settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.PowerShell) ||
                (settingsModel.CommonSettings.Languages.Contains(LegacyProgrammingLanguageGroup.Js) &&
                defaultScanSettings.JavaScriptSettings.UseTaintAnalysis))
            {
                settingsModel.CommonSettings.PmTaintSettings ??=
                    _mapper.Map<PmTaintSettingsModel>(defaultScanSettings.PmTaintSettings);
            }
        }

        /// <summary>
        /// Updates an existing project from the settings file: common settings are the server's
        /// current settings overlaid with the file, BlackBox settings are mapped from the file,
        /// analysis rules are always saved, and the policy check flag is replaced while the stored
        /// policy text is kept. All API errors in this path are converted by
        /// CastToSpecificException.
        /// </summary>
        private async Task UpdateCommonProjectSettingsInnerAsync(AiprojSettingsFile settingsFile)
        {
            try
            {
                var extendedSettingsModel = new ExtendedProjectSettingsModel();
                extendedSettingsModel.CommonSettings =
                    await GenerateProjectSettingsFromFileAsync(settingsFile);
                extendedSettingsModel.BlackBoxSettings =
                    _mapper.Map<BlackBoxSettingsModel>(settingsFile);
                var analysisRulesModel = new AnalysisRulesModel
                {
                    PmRules = new PmRulesBaseModel { UseRules = settingsFile.UseCustomPmRules },
                    SastRules = new SastRulesModel { UseRules = settingsFile.UseSastRules }
                };

                var securityPoliciesModel =
                    await _apiFacade.ProjectApiClient.GetPoliciesRulesAsync(_project.Id);
                securityPoliciesModel.CheckSecurityPolicyAccordance = settingsFile.UseSecurityPolicies;
                // A null policy text is sent as an empty string so the save call always carries a
                // text value.
                securityPoliciesModel.SecurityPolicies ??= string.Empty;
                
                // With no languages in the file, languages the user chose on the server are kept;
                // only when they still match the detected distribution are they detected again
                // from the scan directory.
                if (extendedSettingsModel.CommonSettings.Languages.IsNullOrEmpty())
                {
                    if (await UserExplicitlyChangedLanguagesAsync())
                    {
                        extendedSettingsModel.CommonSettings.Languages =
                            (await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(_project.Id)).Languages;
                    }
                    else
                    {
                        await SetupAutoDetectedLanguagesAsync(extendedSettingsModel);
                    }
                }
                
                // Saved in order: settings, analysis rules, policies, tags; a failure stops the
                // remaining saves, leaving earlier ones already stored.
                await _apiFacade.ProjectApiClient.UpdateProjectSettingsWithExtendedModelAsync(_project.Id,
                    extendedSettingsModel);
                await _apiFacade.ProjectApiClient.SaveAnalysisRulesAsync(_project.Id, analysisRulesModel);
                await _apiFacade.ProjectApiClient.SavePoliciesRulesAsync(_project.Id, securityPoliciesModel);
                await UpdateProjectTagsIfPassedAsync(settingsFile, _project.Id);
            }
            catch (EnterpriseApiException ex)
            {
                throw CastToSpecificException(ex);
            }
        }

        private async Task<bool> UserExplicitlyChangedLanguagesAsync()
        {
            var project = await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(_project.Id);
            // Treats the languages as changed whenever they differ from the detected
            // distribution's keys, including by order, since SequenceEqual compares position by
            // position. Example: keys [Java, Js] against languages [Js, Java] count as a change.
            return !project.LangPercentDistribution.Keys.SequenceEqual(project.Languages);
        }

        private async Task SetupAutoDetectedLanguagesAsync(ExtendedProjectSettingsModel extendedSettingsModel)
        {
            // Detection runs over the local scan directory, so the result depends on the sources
            // on this machine, not on what the server holds.
            var dictionaryPercentsForLangs = ProgrammingLanguageDetectorSingleton.Instance
                .DetectPercentOfLanguagesByEntryFolder(_scanDirectory);
            var languages = ProgrammingLanguageDetectorSingleton.Instance
                .ConvertToProgrammingLanguages(dictionaryPercentsForLangs);
            // Languages not covered by the current licence are dropped before being stored, so
            // project settings never list an unlicensed detected language.
            var filteredLanguages = await FilterLanguagesByLicenseAsync(languages);
            var progLangs =
                filteredLanguages.ToProgrammingLanguages().ToLegacyProgrammingLanguageGroups()
                    .ToArray();
            extendedSettingsModel.CommonSettings.Languages = progLangs;
            // Defaults are applied after the languages are set, since each default block is chosen
            // by the language list.
            SetupLanguageSpecificDefaultSettings(extendedSettingsModel);
        }

        private async Task<ProjectSettingsModel> GenerateProjectSettingsFromFileAsync(AiprojSettingsFile settings)
        {
            var existingSettingsModel =
                await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(_project.Id);
            // Keeps the mailing block from before the mapping so it can be restored if the mapping
            // leaves ReportAfterScan null.
            var mailingSettings = existingSettingsModel.ReportAfterScan;

            _mapper.Map(settings, existingSettingsModel);

            if (existingSettingsModel.ReportAfterScan != null)
            {
                // A profile id is looked up by name only when the mapped block has none and the
                // file names a non-blank profile; an id already set is kept.
                if (existingSettingsModel.ReportAfterScan.MailProfileId == null)
                {
                    if (string.IsNullOrWhiteSpace(settings.MailingProjectSettings?.MailProfileName) == false)
                    {
                        var mailProfileModel =
                            await _apiFacade.ProjectApiClient.GetMailProfileByNameAsync(settings
                                .MailingProjectSettings.MailProfileName);
                        existingSettingsModel.ReportAfterScan.MailProfileId = mailProfileModel.Id;
                    }
                }
            }

            if (existingSettingsModel.ReportAfterScan == null)
            {
                existingSettingsModel.ReportAfterScan = mailingSettings;
            }

            return existingSettingsModel;
        }

        /// <summary>
        /// Returns 0 once the policy file is handled; an empty or whitespace-only file saves
        /// nothing and still returns 0.
        /// </summary>
        public async Task<int> UpdatePolicyAsync(string projectName, SystemPath policyFilePath)
        {
            try
            {
                var projectModel = await _apiFacade.ProjectApiClient.GetProjectAsync(projectName);
                _project = projectModel;
            }
            catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ProjectNameNotFound)
            {
                throw new ProjectNotFoundException($"The \"{projectName}\" project is not found", ex);
            }

            await SavePoliciesAsync(policyFilePath);

            return 0;
        }

        public async Task<int> GetScanInfoAsync(Guid projectId, Guid scanResultId)
        {
            var project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectId);
            _project = project;

            // A missing project gives 4, the same code as a missing scan result elsewhere.
            if (_project == null)
            {
                return 4;
            }

            _scanResultId = scanResultId;

            var scanResult = await _apiFacade.ProjectApiClient.GetScanResultAsync(_project.Id, _scanResultId);
            var scanProgressStage = scanResult.Progress.Stage;

            // For a finished scan only the stage decides: Failed maps through the errors, Aborted
            // gives 100, any other finished stage gives 0 without looking at the policy state.
            if (scanProgressStage.IsFinished())
            {
                var errors = await _apiFacade.ProjectApiClient.GetScanErrorsAsync(_project.Id, scanResult.Id);
                var (logText, exitCode) = scanProgressStage switch
                {
                    Stage.Failed => ("failed", GetExitCodeByErrors(errors)),
                    Stage.Aborted => ("aborted", 100),
                    _ => ("completed", 0)
                };

                _logger.LogInformation("Scanning of project '{}' was {}", _project.Name, logText);

                var statistic = scanResult.Statistic;
                await PrintScanResultStatisticAsync(statistic);
                return exitCode;
            }

            // Without noWait, the status call attaches to the running scan and waits like a normal
            // run, returning the errors' code for a failed scan and 10 for a refused policy.
            _cachedScanStatusService.Initialize(_project.Id, _scanResultId);
            // The wait rethrows any recorded interrupt; otherwise a failed scan uses the errors'
            // code, aborted gives 100, a rejected policy 10, and anything else falls through to 0.
            if (!_noWait)
            {
                var finishedScanResult = await WaitScanFinishAsync();
                if (finishedScanResult.Progress.Stage == Stage.Failed)
                {
                    return GetExitCodeByErrors(await _apiFacade.ProjectApiClient.GetScanErrorsAsync(_project.Id, finishedScanResult.Id));
                }
                if (finishedScanResult.Progress.Stage == Stage.Aborted)
                {
                    return 100;
                }
                else if (finishedScanResult.Statistic.PolicyState == PolicyState.Rejected)
                {
                    return 10;
                }
            }
            else
            {
                // With noWait only a single status snapshot is printed and the call reports 0
                // while the scan keeps running.
                await PrintCurrentScanInfoAsync();
            }

            return 0;
        }

        private async Task PrintCurrentScanInfoAsync()
        {
            var allAgents = await _apiFacade.ScanApiClient.GetAllAgentsAsync();
            // Only Ready or Busy agents are counted; a busy agent counts as used when it has both
            // a project and progress.
            var agents = allAgents
                .Where(agent => agent.StatusType is ScanAgentStatusType.Ready or ScanAgentStatusType.Busy)
                .ToList();
            var usedAgentsCount = agents.Count(x => x.ProjectId.HasValue && x.Progress != null);

            _logger.LogInformation("Used agents: {}/{}", usedAgentsCount, agents.Count);
            
            var queue = await _apiFacade.ScanApiClient.GetScanQueueAsync();

            var currentProject = queue.FirstOrDefault(x => x.ProjectId == _project.Id);

            // A queue position is printed only while the project's entry is still queuing; entries
            // are ordered by queuing time and the position is 1-based. Example: three entries with
            // this project's the second earliest prints 2/3.
            if (currentProject != null &&
                currentProject.StatusType == ScanStatusType.Queuing)
            {
                var reorderedQueue = queue.OrderBy(x => x.QueuingDateTime).ToList();
                _logger.LogInformation("Project position in the scan queue: {}/{}",
                    reorderedQueue.IndexOf(x => x.ProjectId == _project.Id) + 1, reorderedQueue.Count);
            }

            var scanResult = await _cachedScanStatusService.GetScanResultAsync();
            if (scanResult != null)
            {
                // Stage and sub-stage are joined with no separator between them.
                var logLine = $"{scanResult.Progress.Stage}{scanResult.Progress.SubStage}";

                // The percentage is left out for finished scans and for scans waiting in the sync
                // queue.
                if (!scanResult.Progress.Stage.IsFinished() && scanResult.Progress.Stage != Stage.InSyncQueue)
                {
                    logLine += $" {scanResult.Progress.Value}%";
                }

                _logger.LogInformation(logLine);

                // File counts and duration appear only from PackageManager onward in the enum
                // order, with InSyncQueue excluded by name.
                if (scanResult.Progress.Stage != Stage.InSyncQueue && scanResult.Progress.Stage >= Stage.PackageManager)
                {
                    _logger.LogInformation("Files: {} / Scanned files: {}", scanResult.Statistic.FilesTotal,
                        scanResult.Statistic.FilesScanned);
                    _logger.LogInformation("Scan duration: {}", scanResult.Statistic.ScanDuration);
                }
            }
        }
        
        private async Task PrintScanResultStatisticAsync(ScanStatisticModel scanStatistic)
        {
            _logger.LogInformation("Scanned files: {}", scanStatistic.FilesScanned);
            _logger.LogInformation("High-severity vulnerabilities: {}", scanStatistic.High);
            _logger.LogInformation("Medium-severity vulnerabilities: {}", scanStatistic.Medium);
            _logger.LogInformation("Low-severity vulnerabilities: {}", scanStatistic.Low);
            _logger.LogInformation("Potential vulnerabilities: {}", scanStatistic.Potential);
            _logger.LogInformation("Policy state: {}", scanStatistic.PolicyState);
            // When the policy state is anything but Confirmed, the project's policy rules are
            // fetched and printed so the user can see what was checked.
            if (scanStatistic.PolicyState != PolicyState.Confirmed)
            {
                var securityPoliciesModel = await _apiFacade.ProjectApiClient.GetPoliciesRulesAsync(_project.Id);
                LogPolicyRules(securityPoliciesModel.SecurityPolicies);
            }
        }

        private void LogPolicyRules(string policies)
        {
            // Each line of the policy text is trimmed and the lines are joined with single spaces
            // into one log entry. Example: a first line "a" and a second line "  b" give "a b".
            var lines = policies.Split(Environment.NewLine).Select(line => line.Trim()).ToArray();
            _logger.LogInformation(string.Join(" ", lines));
        }

        public static string Localize(string str) => str;

        public Task StopAsync()
        {
            // A second call is a no-op; the first sets the flag, which also ends a running wait
            // loop at its next check, and unsubscribes.
            if (_scanFinished)
            {
                return Task.CompletedTask;
            }

            _scanFinished = true;

            return UnsubscribeOnNotificationsAsync();
        }
        
        private async Task<ProgrammingLanguage[]> FilterLanguagesByLicenseAsync(ProgrammingLanguages languages)
        {
            // The licence is refreshed first so the filter uses current licence data; a language
            // stays only if its normalized group is licensed.
            await _licenseService.RefreshAsync();
            var filteredLanguages =
                languages.ToProgrammingLanguages().Where(l =>
                    _licenseService.ContainsLanguage(l.ToProgrammingLanguageNormalizedGroup())).ToArray();
            return filteredLanguages;
        }

        private async Task SubscribeOnNotificationsAsync()
        {
            // Normal-flow channels come first, then the interrupt channels.
            await SubscribeOnNormalFlowNotificationsAsync();
            await SubscribeOnScanInterruptsNotificationsAsync();
        }

        private async Task SubscribeOnNormalFlowNotificationsAsync()
        {

            // Without a scan id nothing scan-specific is subscribed. The channels are keyed by
            // project id, so each handler also compares the scan result id and ignores other scans
            // of the same project.
            if (_scanResultId != default)
            {
                await _apiFacade.NotificationsClient
                    .SubscribeOnMessageAsync<ScanStartedMessage>(
                        "ScanStarted", msg =>
                        {
                            if (msg.ScanResultId != _scanResultId)
                            {
                                return;
                            }

                            _logger.LogInformation("Scanning");
                        }, new[] { _project.Id });

                await _apiFacade.NotificationsClient
                .SubscribeOnMessageAsync<ScanProgressMessage>(
                        "ScanProgress", msg =>
                        {
                            if (msg.ScanResultId != _scanResultId)
                            {
                                return;
                            }

                            // Finished stages are skipped here; the end of the scan is handled by
                            // the ScanCompleted channel and the wait loop.
                            if (msg.Progress.Stage.IsFinished())
                            {
                                return;
                            }

                            _logger.LogDebug("Scan duration: {}", msg.Statistic.ScanDuration);
                            // Example: stage Scan with sub-stage Java is printed as "scan-java"
                            // followed by the percentage.
                            var stageString =
                                string.IsNullOrEmpty(msg.Progress.SubStage)
                                    ? msg.Progress.Stage.ToString()
                                    : string.Join("-", msg.Progress.Stage, msg.Progress.SubStage);
                            _logger.LogDebug("{} {}%", stageString.ToLower(), msg.Progress.Value);
                            _logger.LogDebug("Files: {} / Scanned files: {}", msg.Statistic.FilesTotal,
                                msg.Statistic.FilesScanned);
                        }, new[] { _project.Id });

                await _apiFacade.NotificationsClient
                    .SubscribeOnMessageAsync<ScanCompletedMessage>(
                        "ScanCompleted", async msg =>
                        {
                            if (msg.ScanResultId != _scanResultId)
                            {
                                return;
                            }

                            // The result is fetched with the ids from the message, which matched
                            // _scanResultId above.
                            var scanResult =
                                await _apiFacade.ProjectApiClient.GetScanResultAsync(msg.ProjectId, msg.ScanResultId);

                            await RunScanFinishedHandlerOnceAsync(scanResult);

                            // The flag is set after the finish handler so that the wait loop does
                            // not call the handler a second time; if the loop ends by polling
                            // first, both paths share the same single handler run.
                            _scanFinished = true;
                        }, new[] { _project.Id });
            }
        }

        private async Task SubscribeOnScanInterruptsNotificationsAsync()
        {

            if (_scanResultId != default)
            {
                // The agent-stopped channel is keyed by the scan result id, while dequeue uses the
                // project id with a scan id check in its handler.
                await _apiFacade.NotificationsClient
                    .SubscribeOnMessageAsync<StopAgentMessage>(
                        "ScanAgentStopped",
                        OnScanStopped,
                        new[] { _scanResultId });

                await _apiFacade.NotificationsClient
                    .SubscribeOnMessageAsync<ScanDequeuedMessage>(
                        "ScanDequeued", async msg =>
                        {
                            await OnScanDequeuedAsync(msg);
                        }, new[] { _project.Id });
            }
            
            // Subscribes unless the project id is the empty Guid; a null _project also passes,
            // since a null Guid? compares unequal to Guid.Empty.
            if (_project?.Id != Guid.Empty)
            {
                // Subscribed without keys; OnProjectDeleted filters by project id itself.
                await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ProjectRemovedMessage>(
                    "ProjectDeleted", OnProjectDeleted);
            }
        }

        private async Task OnScanDequeuedAsync(ScanDequeuedMessage msg)
        {
            if(msg.ScanResultId != _scanResultId)
            {
                return;
            }

            // A dequeue message counts as an interrupt only when the scan result is gone or
            // already finished; if the result still exists and is not finished, the message is
            // ignored.
            var scanResult =
                await _apiFacade.ProjectApiClient.GetScanResultAsync(_project.Id, _scanResultId);

            if (scanResult != null
                && scanResult.Progress.Stage.IsFinished() is false)
            {
                return;
            }

            _cancellation.Cancel();
            _scanFinished = true;

            // The first recorded reason wins, so an earlier stop or deletion reason is not
            // replaced by the dequeue.
            if (_finishReason == null)
            {
                _finishReason = new ScanDequeuedException($"Scan {_scanResultId} was removed from scan queue");
            }
        }

        private void OnScanStopped(StopAgentMessage msg)
        {
            // Messages for other scan results are ignored; a matching one cancels, ends the wait
            // and records a stop reason unless one is already set.
            if (msg.ScanResultId != _scanResultId)
            {
                return;
            }

            _cancellation.Cancel();
            _scanFinished = true;

            if (_finishReason == null)
            {
                _finishReason = new ScanStoppedException("Scan was stopped");
            }
        }

        /// <summary>
        /// Unlike the dequeue and stop handlers, this one replaces any reason already recorded, so
        /// deletion is what the wait loop rethrows.
        /// </summary>
        private void OnProjectDeleted(ProjectRemovedMessage msg)
        {
            if (msg.ProjectId != _project.Id)
            {
                return;
            }

            _logger.LogError("The \"{}\" project is deleted", _project.Name);
            _finishReason = new ProjectDeletedException();
            _scanFinished = true;
            _cancellation.Cancel();
        }

        private async Task UnsubscribeOnNotificationsAsync()
        {
            // Mirrors the subscribe keys: project id for the normal-flow channels, scan result id
            // for agent stops; ProjectDeleted is unsubscribed even when no scan id is set.
            if (_scanResultId != default)
            {
                await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync(
                    "ScanStarted",
                    new[] { _project.Id });

                await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync(
                    "ScanProgress",
                    new[] { _project.Id });

                await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync(
                    "ScanCompleted",
                    new[] { _project.Id });

                await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync(
                    "ScanAgentStopped",
                    new[] { _scanResultId });
            }
            
            await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ProjectDeleted");
        }

        private async Task GetReportsAsync()
        {
            // Reports go to a random temporary directory first, then move into the reports folder;
            // the directory is removed in finally even when download or move fails.
            var tempDir = SystemPath.CreateRandomTempDirectory();

            try
            {
                await DownloadReportsAsync(tempDir);
                CopyReportFiles(tempDir, _reportsFolder, _logger);
            }
            catch (EnterpriseApiException e) when (e.ErrorModel.ErrorCode == ApiErrorType.NoReports)
            {
                _logger.Log(LogLevel.Error, "Failed to download the reports{}{}", Environment.NewLine, e.Message);
            }
            finally
            {
                tempDir.TryDelete(false);
            }
        }

        /// <summary>
        /// Retries on NoReports once a minute. maxAttempts is ceil(1800 s / 60 s) = 30, and
        /// attempts count from 0, so the error is rethrown on attempt 30, the 31st try, after about
        /// 30 minutes of waiting. Each retry is a recursive call.
        /// </summary>
        private async Task DownloadReportsAsync(SystemPath tempDir, int attempt = 0)
        {
            var maxAttemptsCountTimeSpan = TimeSpan.FromMinutes(30);
            var repeatDownloadInterval = TimeSpan.FromMinutes(1);
            
            var maxAttempts = (int)Math.Ceiling(maxAttemptsCountTimeSpan.TotalSeconds / repeatDownloadInterval.TotalSeconds);

            try
            {
                await _apiFacade.StoreClient.DownloadReportsAsync(_project.Id, _scanResultId, tempDir, progress =>
                {
                    // Progress goes to both the console and the log, so it is visible whatever log
                    // level is configured.
                    Console.WriteLine($"Downloading the report: {ProgressFormatHelper.FormatProgress(progress)}");
                    _logger.LogInformation("Downloading the report: {}", ProgressFormatHelper.FormatProgress(progress));
                }, CancellationToken.None);
            }
            catch (EnterpriseApiException e) when (e.ErrorModel.ErrorCode == ApiErrorType.NoReports)
            {
                _logger.Log(LogLevel.Information, "Can't download reports on attempt {}", attempt);

                if (attempt == maxAttempts)
                {
                    throw;
                }

                await Task.Delay(repeatDownloadInterval);
                await DownloadReportsAsync(tempDir, attempt + 1);
            }
        }

        /// <summary>
        /// Adds the local time before the extension. Example: "report.html" becomes "report_" plus
        /// the time as yyyy_MM_dd_HH_mm_ss plus ".html".
        /// </summary>
        private static string CreateNewFileName(string name)
        {
            var resultName = Path.GetFileNameWithoutExtension(name);
            var extension = Path.GetExtension(name);

            return resultName + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + extension;
        }

        private async Task SavePoliciesAsync(SystemPath path)
        {
            try
            {
                var policyRulesText = await path.ReadAllTextAsync();
                // An empty or whitespace-only file is skipped silently and the stored policies
                // stay unchanged.
                if (String.IsNullOrWhiteSpace(policyRulesText))
                {
                    return;
                }
                
                //Testing parsing
                JsonConvert.DeserializeObject<SecurityPolicy[]>(policyRulesText);
                
                // The file text is saved as read, not re-serialized from the parsed array, with
                // the policy check turned on.
                Console.WriteLine("Saving the policies to the database");
                
                var securityPoliciesModel = new SecurityPoliciesModel()
                {
                    SecurityPolicies = policyRulesText,
                    CheckSecurityPolicyAccordance = true
                };

                await _apiFacade.ProjectApiClient.SavePoliciesRulesAsync(_project.Id,
                    securityPoliciesModel);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to parse the policy rules: " + ex.Message);

                throw new InvalidPoliciesException(ex.Message);
            }
        }

        /// <summary>
        /// Checks in a fixed priority: CoreNotFound gives 19, CoreCrushedError 18, the first
        /// ScanAgentError at exactly Error level gives its own exit code, anything else 1000.
        /// Example: errors containing both CoreNotFound and CoreCrushedError give 19.
        /// </summary>
        private int GetExitCodeByErrors(IReadOnlyCollection<ScanErrorModel> scanErrors)
        {
            if (scanErrors.Any(error => error.ErrorType == "CoreNotFound"))
            {
                return 19;
            }

            if (scanErrors.Any(error => error.ErrorType == "CoreCrushedError"))
            {
                return 18;
            }

            var scanAgentError = scanErrors.FirstOrDefault(error =>
                error.ErrorType == "ScanAgentError" && error.Level == ErrorLevel.Error);
            if (scanAgentError != null)
            {
                return (scanAgentError.Error as ScanAgentErrorModel).ExitCode;
            }

            return 1000;
        }

        private void LogErrorBody(Dictionary<string, string> errorBody)
        {
            foreach (var (key, value) in errorBody)
            {
                // Writes one line per detail entry, with the entry's key as the field name.
                _logger.LogError("Invalid {} value: {}", key, value);
            }
        }

        private Exception CastToSpecificException(EnterpriseApiException ex)
        {
            // Details are logged for every error code, including those returned unchanged by the
            // default branch.
            LogErrorBody(ex.ErrorModel.Details);

            switch (ex.ErrorModel.ErrorCode)
            {
                case ApiErrorType.ModelValidateError:
                    // Joining the details dictionary writes each entry as "[key, value]", one per
                    // line, through KeyValuePair's string form.
                    return new InvalidSettingsException("Invalid settings fields: " + string.Join(Environment.NewLine, ex.ErrorModel.Details), ex);
                case ApiErrorType.BlackBoxSettingsValidateError:
                    return new InvalidBlackBoxSettingsException("Invalid BlackBox settings", ex);
                case ApiErrorType.LicenseLimitsExceeded:
                    return new InvalidLicenseException("Projects count license limit was reached", ex);
                case ApiErrorType.MailProfileNameUndefined:
                    return new InvalidSettingsException("Mail profile with provided name does not exist", ex);
                default:
                    // Unmapped codes return the original exception, which the callers then throw.
                    return ex;
            }
        }

        private Task OnFileUploadProgressChangedAsync(ProjectSourceUpdatingMessage x)
        {
            // Here the stage is a string; it is joined with a non-empty sub-stage by "-" and
            // lowercased. Example: stage "Upload" with sub-stage "Zip" logs "upload-zip".
            ProgressModel progress = x.Progress;
            string stage = string.IsNullOrEmpty(progress.SubStage)
                ? progress.Stage
                : string.Join("-", progress.Stage, progress.SubStage);
            _logger.LogDebug("Loading the sources: stage {} - {}%", stage.ToLower(), progress.Value);
            // Runs synchronously and returns an already completed task.
            return Task.CompletedTask;
        }

        private void OnFileUploadingProgressChanged(int progress)
        {
            _logger.LogDebug("Upload sources {}%", progress);
        }

        /// <summary>
        /// Moves each file from the temporary folder into the destination, created if missing; a
        /// name already taken gets a time suffix. A failed move is logged and rethrown, leaving the
        /// remaining files in place. The summary lists each moved path on its own tab-indented line
        /// and is written only through the passed logger, skipped when it is null.
        /// </summary>
        private void CopyReportFiles(SystemPath source, SystemPath destination, ILogger logger)
        {
            destination.CreateDirectoryIfNotExists();
            var log = new StringBuilder();
            log.Append("Generated reports:");
            foreach (var reportFile in source.EnumerateFiles())
            {
                // A file listed but gone by the time it is checked is skipped with a warning
                // rather than stopping the copy.
                if (!reportFile.FileExists())
                {
                    _logger.LogWarning("Report file '{}' not exist", reportFile);
                    continue;
                }

                var name = reportFile.GetName();
                var newFilePath = destination.Append(name);
                // The time suffix has one-second resolution, so a clash is resolved by a name that
                // includes the current time.
                if (newFilePath.FileExists())
                {
                    _logger.LogWarning("Report file '{}' already exist. Generating new name", newFilePath);
                    var newName = CreateNewFileName(name);
                    newFilePath = destination.Append(newName);
                }

                try
                {
                    reportFile.MoveFile(newFilePath);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Cannot move report file '{}' to '{}'", reportFile, newFilePath);
                    throw;
                }

                log.Append($"{Environment.NewLine}\t{newFilePath}");
            }

            logger?.LogInformation(log.ToString());
        }
    }
}
