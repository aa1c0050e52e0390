/*
 * Runs a command-line scan against a remote server. It loads or creates a project (detecting
 * languages and keeping only licensed ones), loads a branch, uploads the source files and starts a
 * scan. Unless no-wait is set, it then waits for the result by combining server notifications with
 * one-second polling of a cached status service. When the scan ends it downloads the reports into
 * a temporary folder, moves them into the reports folder, logs statistics and maps the outcome to
 * an integer exit code. Mutable fields (_project, _branch, _scanResultId, _scanFinished,
 * _finishReason) are filled in order by the run methods and read by the notification handlers.
 * That means the project must be loaded before the branch and the upload, and _scanResultId must
 * be set before subscribing.
 */
using AI.Common.PathUtils;
using AI.Domain.API.Error;
using AI.Domain.Exceptions;
using AI.Domain.SettingsFile;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.Scan.Enums;
using AI.Domain.ScanScheduler;
using AI.Enterprise.Contracts.ApiException;
using AI.Enterprise.Models.Branch;
using AI.Enterprise.Models.Mailing;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems;
using AI.Enterprise.Models.ScanResult;
using AI.Enterprise.Models.ScanScheduler;
using AI.Enterprise.Notifications.Messages;
using AI.Enterprise.Notifications.Messages.Scan;
using AI.Enterprise.Notifications.Messages.ScanScheduler;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Extensions;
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
using AI.Enterprise.Models.Scan;
using AI.ScanAgent.Cli.Services;
using AI.Enterprise.Models.Scan.Error;
using AI.Enterprise.Models.Scan.Error.ErrorBaseModels;
using AI.License.Common;
using AI.Enterprise.Models.Scan.Settings;
using AI.Enterprise.Models.Scan.Settings.BlackBox;
using AI.Enterprise.Notifications.Messages.Project;
using BranchService;
using Utilities.Common.Common;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.Processors
{
	/// <summary>
	/// Holds the state of one run. The public entry points fill the shared fields step by step, and
	/// the notification callbacks registered during waiting read and change them from outside the
	/// main flow.
	/// </summary>
	internal class FlowProcessor : IFlowProcessor
	{
		/// <summary>
		/// Passed unchanged to StartScanAsync with every scan start.
		/// </summary>
		private readonly IReadOnlyCollection<KeyValuePair<string, string>> _additionalParameters;
		private readonly ILogger _logger;
		private readonly ApiClientFacade _apiFacade;
		private readonly ILicenseService _licenseService;
		private readonly LicenseValidator _licenseValidator;
		/// <summary>
		/// Must be initialized with the project id and scan result id before WaitScanFinishAsync or
		/// PrintCurrentScanInfoAsync read progress from it.
		/// </summary>
		private readonly CachedScanStatusService _cachedScanStatusService;
		/// <summary>
		/// Filled by CreateProjectInternalAsync when a project is created, so RunByProjectNameAsync
		/// fetches settings from the server only when this is still null.
		/// </summary>
		private ProjectSettingsModel _projectSettings;
		/// <summary>
		/// Ends the wait loop. It is set by the ScanCompleted handler, by the dequeue, stop and
		/// project-deleted handlers, and by StopAsync.
		/// </summary>
		private bool _scanFinished;
		private bool _projectWasCreatedByParam;
		/// <summary>
		/// Stays Guid.Empty until a scan is started or named. While it is empty, the scan-specific
		/// subscriptions and unsubscriptions are skipped.
		/// </summary>
		private Guid _scanResultId;
		private ProjectModel _project;
		private BranchModel _branch;
		/// <summary>
		/// Interrupt reason that WaitScanFinishAsync rethrows after unsubscribing. The dequeue and
		/// stop handlers keep the first reason recorded, while a project deletion overwrites it.
		/// </summary>
		private Exception _finishReason;
		private readonly bool _noWait;
		/// <summary>
		/// Chooses ScanType.Incremental instead of ScanType.Full when the scan is started.
		/// </summary>
		private readonly bool _isIncremental;
		private readonly SystemPath _politicsPath;
		private readonly SystemPath _scanDirectory;
		private readonly SystemPath _fileExclusions;
		private readonly IReadOnlyCollection<string> _reports;
		private readonly SystemPath _reportsFolder;
		/// <summary>
		/// Cancelled by the dequeue, stop and project-deleted handlers.
		/// </summary>
		private readonly CancellationTokenSource _cancellation;
		private readonly IMapper _mapper;

		public string ServerHost { get; set; }

		/// <summary>
		/// Starts true and is recomputed after waiting. A Violated policy state turns it false,
		/// which selects exit code 60 (with scan errors) or 10 (without).
		/// </summary>
		private bool _policyApproved = true;

		/// <summary>
		/// The lock and the cached task make the completion handler run at most once, whether it is
		/// triggered by the ScanCompleted notification or by the polling loop seeing a finished
		/// stage.
		/// </summary>
		private readonly object _finishHandlerLock = new object();
		private Task _finishHandlerTask;

		public FlowProcessor(ILogger logger, ApiClientFacade apiFacade, bool noWait, IReadOnlyCollection<KeyValuePair<string, string>> additionalParameters, bool isIncremental, SystemPath scanDirectory, SystemPath fileExclusions, SystemPath politicsPath, IReadOnlyCollection<string> reports, SystemPath reportsFolder, ILicenseService licenseService, IMapper mapper, CachedScanStatusService cachedScanStatusService, LicenseValidator licenseValidator)
		{
			// A null logger is replaced by NullLogger, so every logging call below can use _logger
			// without checks.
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
			// Each processor gets its own cancellation source, which the interrupt handlers
			// cancel.
			_cancellation = new CancellationTokenSource();
			_mapper = mapper;
			_cachedScanStatusService = cachedScanStatusService;
			_licenseValidator = licenseValidator;
		}

		/// <summary>
		/// Load project by project name
		/// </summary>
		/// <param name="projectName">Project name</param>
		/// <param name="createProjectIfNotExist">Create a project if it doesn't exist</param>
		private async Task LoadProjectAsync(string projectName, bool createProjectIfNotExist)
		{
			ProjectModel project = null;
			try
			{
				// Only the ProjectNotFound error is handled below; any other server error
				// propagates to the caller.
				project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectName);
			}
			catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ProjectNotFound)
			{
				// Without permission to create, the not-found error is rethrown unchanged.
				if (!createProjectIfNotExist) throw;

				// The new project gets only its name and the languages detected from
				// _scanDirectory; everything else comes from the mapping defaults in
				// CreateProjectInternalAsync.
				var settings = new AiprojSettingsFile { ProjectName = projectName };

				settings.ProjectName = projectName;
				var languages = Messages.Common.ProgrammingLanguageDetector.ProgrammingLanguageDetectorSingleton.Instance.DetectPercentOfLanguagesByEntryFolder(_scanDirectory);
				settings.CoreSettings.ScanLanguages = Messages.Common.ProgrammingLanguageDetector.ProgrammingLanguageDetectorSingleton.Instance.ConvertToProgrammingLanguages(languages);

				if (settings != null)
				{
					// Detected languages without a license are dropped, and the rest are rebuilt
					// into a ProgrammingLanguages value for the settings.
					var avaibleProgrammingLanguages = await this.FilterLanguagesByLicenseAsync(settings.CoreSettings.ScanLanguages);
					settings.CoreSettings.ScanLanguages =
						Messages.DataContracts.ScanSettings.ProgrammingLanguages.CreateByLanguages(
							new ProgrammingLanguages(avaibleProgrammingLanguages).ToArray());
				}

				// CreateProjectInternalAsync stores the created project in _project, which is why
				// the next line reads the field.
				await CreateProjectInternalAsync(settings);

				project = _project;
			}

			_project = project;
			_logger.LogInformation("Project: {}", _project);
		}

		/// <summary>
		/// Filter programming languages by license restrictions
		/// <param name="languages">Detected programming languages</param>
		/// </summary>
		private async Task<ProgrammingLanguage[]> FilterLanguagesByLicenseAsync(ProgrammingLanguages languages)
		{
			// The license is refreshed first so that ContainsLanguage checks current license data.
			await _licenseService.RefreshAsync();
			// Each language is kept only if the license contains its normalized group. Input with
			// no licensed languages yields an empty array.
			return languages.ToProgrammingLanguages()
				.Where(l => _licenseService.ContainsLanguage(l.ToProgrammingLanguageNormalizedGroup()))
				.ToArray();
		}

		/// <summary>
		/// Upload source files to the server
		/// </summary>
		/// <param name="branchName">Branch name</param>
		/// <param name="usedAiprojSettingsFile">Is using aiproj settings file</param>
		/// <param name="cancellationToken">Cancellation Token</param>
		private async Task RefreshSourcesAsync(string branchName, bool usedAiprojSettingsFile, CancellationToken cancellationToken)
		{
			Guid sourceId;
			// A new branch is used only when no branch is loaded and no branch name is given.
			// Every other case uploads into _branch, which must already be set.
			bool needCreateNewBranch = _branch == null;
			// For example, with no branch loaded and branchName null, sources go to a new branch;
			// with branchName "dev" but no branch found, the else path runs with _branch still
			// null.
			bool needCreateNewIncrementalBranch = needCreateNewBranch && String.IsNullOrEmpty(branchName);

			if (needCreateNewIncrementalBranch)
			{
				// Initial incremental scan: load source to a new branch
				sourceId = await LoadSourceToNewBranch(usedAiprojSettingsFile, cancellationToken);
			}
			else
			{
				// Save source to branches
				await SaveSourceToBranches(usedAiprojSettingsFile, cancellationToken);
				// The source id reported here is simply the branch id; it is only logged.
				sourceId = _branch.Id;
			}

			_logger.LogDebug("Source ID: {}", sourceId);
		}

		/// <summary>
		/// Create new branch and load source to it
		/// </summary>
		/// <param name="usedAiprojSettingsFile">Is using aiproj settings file</param>
		/// <param name="cancellationToken">Cancellation Token</param>
		private async Task<Guid> LoadSourceToNewBranch(bool usedAiprojSettingsFile, CancellationToken cancellationToken)
		{
			Guid sourceId;
			var newBranchId = Guid.Empty;

			// Only files the ignore helper includes are uploaded on this path.
			var ignoreFileHelper = new IgnoreFileHelper(_scanDirectory);

			var allSources = _scanDirectory
				.EnumerateFiles()
				.Where(p => ignoreFileHelper.IsFileIncluded(p))
				.ToArray();

			_logger.LogInformation("Source upload to a new branch");

			// All included files go into zip archives that are sent in a single initial-workplace
			// upload, with progress logged at debug level.
			var archives = Utilities.Common.Common.StreamHelper.GetZipArchives(allSources);
			await _apiFacade.StoreClient.CreateInitialWorkplaceFromArchivesAsync(archives, "NewBranchDetails", progress =>
			{
				_logger.LogDebug("Upload sources {}%", progress);
			}, cancellationToken);
			// The branch the server reports as the working branch after the upload is treated as
			// the new branch.
			newBranchId = await _apiFacade.ProjectApiClient.GetWorkingBranchAsync(_project.Id, cancellationToken);

			_logger.LogInformation("Source upload completed");

			var branches = await _apiFacade.ProjectApiClient.GetProjectBranchesAsync(_project.Id, cancellationToken);
			// First throws if the working branch id is missing from the branch list, so a mismatch
			// fails the upload step.
			_branch = branches.First(b => b.Id == newBranchId);

			sourceId = _branch.Id;
			return sourceId;
		}

		/// <summary>
		/// Upload source to existing branch without versions
		/// </summary>
		/// <param name="usedAiprojSettingsFile">Is using aiproj settings file</param>
		/// <param name="cancellationToken">Cancellation Token</param>
		async Task SaveSourceToBranches(bool usedAiprojSettingsFile, CancellationToken cancellationToken)
		{
			if (usedAiprojSettingsFile) // Save presets to project
				_logger.LogInformation("Save presets to project");
			// Send the sources to the server one by one
			foreach (var path in _scanDirectory.EnumerateFiles())
			{
				// Any file that is not under the scan directory aborts the upload with
				// BadRepositoryException, leaving earlier files already sent.
				if (!_scanDirectory.TryGetRelativePath(path, out var relativePath))
					throw new BadRepositoryException($"Path '{path}' not inside directory '{_scanDirectory}'");

				// The using declaration disposes each archive stream at the end of its loop
				// iteration, after its upload has finished.
				using var archiveStream = StreamHelper.CreateZipArchive(path);
				await _apiFacade.StoreClient.SaveBranchContentFromArchiveAsync(_branch.ProjectId, new BranchFullId(_branch.Id), archiveStream,
					progress => _logger.LogDebug("Upload sources {}%", progress));
			}
		}

		/// <summary>
		/// Subscribe on notifications from server
		/// </summary>
		private async Task SubscribeOnNotificationsAsync()
		{
			// Both groups depend on _scanResultId, so this must run after the scan has been
			// started or named.
			await SubscribeOnNormalFlowNotificationsAsync();
			await SubscribeOnScanInterruptsNotificationsAsync();
		}

		/// <summary>
		/// Subscribe on notifications from server for normal flow
		/// </summary>
		private async Task SubscribeOnNormalFlowNotificationsAsync()
		{
			if (_scanResultId != Guid.Empty)
			{
				// Subscriptions are keyed by project id, so each handler also compares the scan
				// result id to ignore other scans of the same project.
				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ScanStartedMessage>("ScanStarted",
					x =>
					{
						if (x.ScanResultId != _scanResultId)
							return;
						_logger.LogInformation("Scanning");
					}, [_project.Id]);

				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ScanProgressMessage>("ScanProgress",
					x =>
					{
						if (x.ScanResultId != _scanResultId)
							return;
						// Finished stages are skipped here because completion is handled by the
						// ScanCompleted subscription.
						if (x.Progress.Stage.IsFinished())
							return;
						_logger.LogDebug("Scan duration: {}", x.Statistic.ScanDuration);
						// For example, stage Core with sub-stage "init" is logged as "core-init
						// 40%", and with no sub-stage just "core 40%".
						var stage = string.IsNullOrEmpty(x.Progress.SubStage)
							? x.Progress.Stage.ToString()
							: string.Join("-", x.Progress.Stage, x.Progress.SubStage);
						_logger.LogDebug("{} {}%", stage.ToLower(), x.Progress.Value);
						_logger.LogDebug("Files: {} / Scanned files: {}", x.Statistic.FilesTotal, x.Statistic.FilesScanned);
					}, [_project.Id]);

				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ScanCompletedMessage>("ScanCompleted",
					async x =>
					{
						if (x.ScanResultId != _scanResultId)
							return;
						// Fresh progress and statistics are fetched inside the once-only wrapper.
						// If the polling loop already started the handler, this awaits that same
						// task instead.
						await RunScanFinishedHandlerOnceAsync(async () =>
						{
							ScanProgressModel progress = await _apiFacade.ProjectApiClient.GetScanProgressAsync(x.ProjectId, x.ScanResultId);
							ScanStatisticModel statistic = await _apiFacade.ProjectApiClient.GetScanStatisticAsync(x.ProjectId, x.ScanResultId);
							await this.OnScanFinishedHandlerAsync(progress, statistic);
						});
						// The flag is set only after the handler task completes, so the wait loop
						// skips its own handler call once this has run.
						_scanFinished = true;
					}, [_project.Id]);
			}
		}

		/// <summary>
		/// Subscribe on notifications from server for stop scan flow
		/// </summary>
		private async Task SubscribeOnScanInterruptsNotificationsAsync()
		{
			if (_scanResultId != Guid.Empty)
			{
				// The stop message is keyed by scan result id, while the dequeue message below is
				// keyed by project id and filtered in its handler.
				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<StopAgentMessage>("ScanAgentStopped", OnScanStopped, [_scanResultId]);

				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ScanDequeuedMessage>("ScanDequeued",
					async (ScanDequeuedMessage msg) => { await OnScanDequeuedAsync(msg); }, [_project.Id]);
			}

			// This is also true when _project is null, because a null id compares unequal to
			// Guid.Empty.
			if (_project?.Id != Guid.Empty)
			{
				// This subscription has no key; OnProjectDeleted filters by project id itself.
				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ProjectRemovedMessage>("ProjectDeleted", OnProjectDeleted);
			}
		}

		/// <summary>
		/// Handler for the scan completion
		/// </summary>
		/// <param name="progress">Scan progress model</param>
		/// <param name="statistic">Scan statistic model</param>
		private async Task OnScanFinishedHandlerAsync(ScanProgressModel progress, ScanStatisticModel statistic)
		{
			// Statistics printing and report download run concurrently, and both must finish
			// before completion is logged.
			await Task.WhenAll(PrintScanResultStatisticAsync(statistic), GetReportsAsync());
			// An Aborted or Failed stage logs the completion line at Error level; every other
			// stage logs it at Information level.
			var logLevel = progress.Stage is Stage.Aborted or Stage.Failed ? LogLevel.Error : LogLevel.Information;
			_logger.Log(logLevel, "Scanning has completed");
		}

		/// <summary>
		/// Run the scan completion handler once and share its task with later callers
		/// </summary>
		/// <param name="handler">Completion handler</param>
		private Task RunScanFinishedHandlerOnceAsync(Func<Task> handler)
		{
			lock (_finishHandlerLock)
			{
				// The first caller's handler starts and its task is stored; later callers get that
				// task and their own handler is never invoked. A faulted task stays cached, so
				// every later caller sees the same fault.
				return _finishHandlerTask ??= handler();
			}
		}

		/// <summary>
		/// Handler skips a project, removes a project from the scan queue
		/// </summary>
		/// <param name="msg">Message about removing a project from the scan queue</param>
		private async Task OnScanDequeuedAsync(ScanDequeuedMessage msg)
		{
			// Dequeue messages arrive for the whole project, so messages for other scans are
			// ignored.
			if (msg.ScanResultId != _scanResultId) return;
			var progress = await _apiFacade.ProjectApiClient.GetScanProgressAsync(_project.Id, _scanResultId);
			// The run ends only if the server reports no progress or a finished stage; a dequeue
			// while the scan is still active is ignored.
			if (progress is null || progress.Stage.IsFinished())
			{
				await _cancellation.CancelAsync();
				_scanFinished = true;
				// ??= keeps an earlier stop or deletion reason if one was already recorded.
				_finishReason ??= new ScanDequeuedException($"Scan {_scanResultId} was removed from scan queue");
			}
		}

		private void OnScanStopped(StopAgentMessage msg)
		{
			// The subscription is keyed by scan result id, and this check guards against messages
			// for another scan.
			if (msg.ScanResultId != _scanResultId) return;
			_cancellation.Cancel();
			_scanFinished = true;
			_finishReason ??= new ScanStoppedException("Scan was stopped");
		}

		/// <summary>
		/// Handler stops the scan if the project was deleted on the server
		/// </summary>
		/// <param name="msg">Message about deleting a project</param>
		private void OnProjectDeleted(ProjectRemovedMessage msg)
		{
			// The ProjectDeleted subscription is unkeyed, so deletions of other projects arrive
			// here and are ignored.
			if (msg.ProjectId != _project.Id) return;

			_logger.LogError("The \"{}\" project is deleted", _project.Name);

			// This overwrites any reason recorded earlier, so a deletion wins over a prior stop or
			// dequeue.
			_finishReason = new ProjectDeletedException();
			_scanFinished = true;
			_cancellation.Cancel();
		}

		/// <summary>
		/// Unsubscribe on notifications from server
		/// </summary>
		private async Task UnsubscribeOnNotificationsAsync()
		{
			// The scan-specific subscriptions are removed only when a scan id exists, matching the
			// keys used when subscribing.
			if (_scanResultId != Guid.Empty)
			{
				await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ScanStarted", [_project.Id]);
				await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ScanProgress", [_project.Id]);
				await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ScanCompleted", [_project.Id]);
				await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ScanAgentStopped", [_scanResultId]);
			}

			// The unkeyed project-deletion subscription is removed in every case.
			await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ProjectDeleted");
		}

		/// <summary>
		/// Get and save reports
		/// </summary>
		private async Task GetReportsAsync()
		{
			// Reports are downloaded into a fresh random temp directory, which the finally block
			// deletes whether the move succeeds or fails.
			var tempDir = SystemPath.CreateRandomTempDirectory();

			try
			{
				await this.DownloadReportsAsync(tempDir);
				ProcessReportsFromSource(tempDir, _reportsFolder, _logger);
			}
			catch (EnterpriseApiException e) when (e.ErrorModel.ErrorCode == ApiErrorType.ReportsNotFound)
			{
				_logger.Log(LogLevel.Error, "Failed to download the reports{}{}", Environment.NewLine, e.Message);
			}
			finally
			{
				tempDir.TryDelete();
			}
		}
		
		/// <summary>
		/// Tries to download reports for scan result.
		/// </summary>
		/// <param name="tempDir">Temp folder</param>
		/// <param name="attempt">Attempt number.</param>
		private async Task DownloadReportsAsync(SystemPath tempDir, int attempt = 0)
		{
			var scanStartTimeout = TimeSpan.FromMinutes(30);
			var repeatDownloadInterval = TimeSpan.FromMinutes(1);
			// With 30 minutes and 1-minute intervals, maxAttempts is 30. Attempts are counted from
			// 0, so up to 31 downloads are tried with about 30 minutes of delays between them.
			var maxAttempts = (int)Math.Ceiling(scanStartTimeout.TotalSeconds / repeatDownloadInterval.TotalSeconds);

			try
			{
				// The download uses CancellationToken.None, so cancelling _cancellation does not
				// interrupt it.
				await _apiFacade.StoreClient.DownloadReportsAsync(_project.Id, _scanResultId, tempDir, progress =>
				{
					Console.WriteLine("Downloading the report: " + ProgressFormatHelper.FormatProgress(progress));
					_logger.LogInformation("Downloading the report: {}", ProgressFormatHelper.FormatProgress(progress));
				}, CancellationToken.None);
			}
			catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ReportsNotFound)
			{
				_logger.Log(LogLevel.Information, "Can't download reports on attempt {}", attempt);

				// Each retry is a recursive call one attempt higher, so the final ReportsNotFound
				// propagates out through every level.
				if (attempt == maxAttempts) // If it exceeds max attempts to download the report, rethrow the exception
					throw;
				
				await Task.Delay(repeatDownloadInterval);
				await DownloadReportsAsync(tempDir, attempt + 1);
			}
		}

		/// <summary>
		/// Keeps the extension and inserts local time at second resolution. For example,
		/// "report.html" becomes "report_" plus year_month_day_hour_minute_second, followed by
		/// ".html".
		/// </summary>
		private static string CreateNewFileName(string name)
		{
			string fileName = Path.GetFileNameWithoutExtension(name);
			string extension = Path.GetExtension(name);

			string newName = fileName + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + extension;

			return newName;
		}

		/// <summary>
		/// Move downloaded reports to the reports folder
		/// </summary>
		/// <param name="source">Folder with downloaded reports</param>
		/// <param name="destination">Reports folder</param>
		/// <param name="logger">Logger for the list of generated reports</param>
		private void ProcessReportsFromSource(SystemPath source, SystemPath destination, ILogger logger)
		{
			// The reports folder is created if needed before anything is moved into it.
			destination.CreateDirectoryIfNotExists();
			var generatedReports = new StringBuilder();
			generatedReports.Append("Generated reports:");

			foreach (var report in source.EnumerateFiles(false, CancellationToken.None))
			{
				// Entries that are no longer files are skipped with a warning instead of failing
				// the move.
				if (!report.FileExists())
				{
					_logger.LogWarning("Report file '{}' not exist", report);
					continue;
				}

				var fileName = report.GetName();
				var target = destination.Append(fileName);
				// A report whose name already exists in the destination is renamed with a
				// timestamp instead of overwriting the existing file.
				if (target.FileExists())
				{
					_logger.LogWarning("Report file '{}' already exist. Generating new name", target);
					var newFileName = CreateNewFileName(fileName);
					target = destination.Append(newFileName);
				}

				try
				{
					report.MoveFile(target);
				}
				catch (Exception ex)
				{
					// A failed move is logged and rethrown, which stops the loop. Reports moved
					// before it stay in the destination and the summary is not logged.
					_logger.LogError(ex, "Cannot move report file '{}' to '{}'", report, target);
					throw;
				}

				generatedReports.Append($"{Environment.NewLine}\t{target}");
			}

			// The summary goes to the logger parameter, which may be null, whereas the warnings
			// above always use _logger.
			logger?.LogInformation(generatedReports.ToString());
		}

		/// <summary>
		/// Save security policies to project
		/// </summary>
		/// <param name="path">Path to file</param>
		private async Task SavePoliciesAsync(SystemPath path)
		{
			try
			{
				// An empty or whitespace-only file returns without saving anything.
				var fileContents = await path.ReadAllTextAsync();
				if (string.IsNullOrWhiteSpace(fileContents))
					return;
				// The parsed result is discarded. Deserializing only checks that the text is a
				// SecurityPolicy array, and the raw text is what gets stored.
				JsonConvert.DeserializeObject<SecurityPolicy[]>(fileContents);

				Console.WriteLine("Saving the policies to the database");

				var securityPoliciesModel = new SecurityPoliciesModel
				{
					SecurityPolicies = fileContents,
					CheckSecurityPolicyAccordance = true,
				};
				await _apiFacade.ProjectApiClient.SavePoliciesRulesAsync(this._project.Id, securityPoliciesModel);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Failed to parse the policy rules: " + ex.Message);
				throw new InvalidPoliciesException(ex.Message);
			}
		}

		/// <summary>
		/// Return exit code by error from scanErrors
		/// </summary>
		/// <param name="scanErrors">List of scan errors</param>
		private int GetExitCodeByErrors(IReadOnlyCollection<ScanErrorModel> scanErrors)
		{
			// Codes are chosen by priority: CoreNotFound gives 19, then CoreCrushedError gives 18,
			// then the first Error-level ScanAgentError supplies its own exit code, and anything
			// else gives 1000.
			if (scanErrors.Any(error => error.ErrorType == "CoreNotFound"))
				return 19;
			if (scanErrors.Any(error => error.ErrorType == "CoreCrushedError"))
				return 18;

			var agentError = scanErrors.FirstOrDefault(error => error.ErrorType == "ScanAgentError" && error.Level == ErrorLevel.Error);
			if (agentError is not null)
				return (agentError.Error as ScanAgentErrorModel).ExitCode;
			return 1000;
		}

		/// <summary>
		/// Log invalid values returned by the server
		/// </summary>
		/// <param name="errorBody">Field names and their invalid values</param>
		private void LogErrorBody(Dictionary<string, string> errorBody)
		{
			foreach (var error in errorBody)
			{
				// Each detail entry from the server is logged as a field name with its rejected
				// value.
				_logger.LogError("Invalid {} value: {}", error.Key, error.Value);
			}
		}

		/// <summary>
		/// Convert server error to a specific exception
		/// </summary>
		/// <param name="ex">Server error</param>
		private Exception CastToSpecificException(EnterpriseApiException ex)
		{
			LogErrorBody(ex.ErrorModel.Details);

			// Known error codes become typed exceptions that wrap the server error; any other code
			// returns the original exception for the caller to throw.
			return ex.ErrorModel.ErrorCode switch
			{
				ApiErrorType.InvalidProjectSettings => new InvalidSettingsException("Invalid settings fields: " + string.Join(Environment.NewLine, ex.ErrorModel.Details), ex),
				ApiErrorType.InvalidBlackBoxSettings => new InvalidBlackBoxSettingsException("Invalid BlackBox settings", ex),
				ApiErrorType.MailProfileNotFound => new InvalidSettingsException("Mail profile with provided name does not exist", ex),
				ApiErrorType.ProjectsLicenseLimitReached => new InvalidLicenseException("Projects count license limit was reached", ex),
				_ => ex
			};
		}

		/// <summary>
		/// Load branch by name or the working branch of the project
		/// </summary>
		/// <param name="createBranchIfNotExist">Create a branch if it doesn't exist</param>
		/// <param name="branchName">Branch name</param>
		private async Task LoadBranchAsync(bool createBranchIfNotExist, string branchName)
		{
			try
			{
				// A null name selects the server's working branch, and Single throws unless
				// exactly one listed branch has that id. An empty string is still matched by name.
				if (branchName == null)
				{
					var branchId = await _apiFacade.ProjectApiClient.GetWorkingBranchAsync(_project.Id);
					var branches = await _apiFacade.ProjectApiClient.GetProjectBranchesAsync(_project.Id);
					_branch = branches.Single(b => b.Id == branchId);
				}
				else
				{
					var branches = await _apiFacade.ProjectApiClient.GetProjectBranchesAsync(_project.Id);
					// An unknown branch name leaves _branch null, which the creation check below
					// turns into an exit when creation is not allowed.
					_branch = branches.FirstOrDefault(b => b.Name == branchName);
					if (_branch == null)
					{
						_logger.LogDebug("branch {branchName} not found", branchName);
					}
				}
			}
			catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.BranchesNotFound)
			{
				// A project without branches leaves _branch as it was.
				_logger.LogDebug("project has no branches");
			}

			if (!createBranchIfNotExist && _branch == null)
			{
				// Exit code 42 signals that no branch is available and creating one was not
				// permitted.
				throw new EnvironmentExitException(42);
			}
		}

		/// <summary>
		/// Wait scan finish
		/// </summary>
		private async Task<(ScanProgressModel progress, ScanStatisticModel statistic)> WaitScanFinishAsync()
		{
			_logger.LogInformation("Waiting");
			// Subscribing before the first status read means a completion message sent in between
			// is not lost.
			await SubscribeOnNotificationsAsync();
			var secondsCount = 0;

			// scan can be started right after uploading sources, so we might not get a Stage.Enqueued message.
			var lastScanStage = await GetCurrentScanStageAsync();

			// The loop ends either through a handler setting _scanFinished or through polling
			// seeing a finished stage.
			while (!_scanFinished && !lastScanStage.IsFinished())
			{
				await Task.Delay(1000);
				lastScanStage = await GetCurrentScanStageAsync();
				secondsCount++;

				// About every 30 iterations (one-second delays plus request time) the current
				// status is printed, unless an interrupt reason is already recorded.
				if (secondsCount == 30 && _finishReason == null)
				{
					// if we didn't get any notifications, print current status to console
					await PrintCurrentScanInfoAsync();
					secondsCount = 0;
				}
			}

			// Subscriptions are removed before a recorded interrupt is rethrown, so no handler
			// fires after the wait ends.
			await UnsubscribeOnNotificationsAsync();

			if (_finishReason != null)
				throw _finishReason;

			var progress = await _apiFacade.ProjectApiClient.GetScanProgressAsync(_project.Id, _scanResultId);
			var statistic = await _apiFacade.ProjectApiClient.GetScanStatisticAsync(_project.Id, _scanResultId);

			// When polling ended the loop, the completion handler runs here; if the notification
			// had already started it, the shared task is awaited instead.
			if (!_scanFinished)
				await RunScanFinishedHandlerOnceAsync(() => OnScanFinishedHandlerAsync(progress, statistic));

			// Statistics are printed on every successful return, in addition to the print inside
			// the completion handler.
			await PrintScanResultStatisticAsync(statistic);

			return (progress, statistic);
		}

		/// <summary>
		/// Get current scan stage
		/// </summary>
		/// <returns>Current scan stage</returns>
		private async Task<Stage> GetCurrentScanStageAsync()
		{
			var scanProgress = await _cachedScanStatusService.GetScanProgressAsync();
			// A missing cached status maps to Stage.Unknown instead of null.
			return scanProgress?.Stage ?? Stage.Unknown;
		}

		/// <summary>
		/// Run scan by project name
		/// <param name="projectName">Project name</param>
		/// <param name="branchName">Branch name</param>
		/// <param name="usedAiprojSettingsFile">Is using aiproj settings file</param>
		/// <param name="onlyUpload">Is upload only</param>
		/// </summary>
		public async Task<int> RunByProjectNameAsync(string projectName, string branchName, bool createBranchIfNotExist, bool createProjectIfNotExist, bool usedAiprojSettingsFile = false, bool onlyUpload = false)
		{
			await LoadProjectAsync(projectName, createProjectIfNotExist);
			// Branch creation is allowed whenever project creation is, since a newly created
			// project may have no branch to load.
			await LoadBranchAsync(createBranchIfNotExist || createProjectIfNotExist, branchName);

			// Exit code 31 means the scan queue already holds an entry for this project and the
			// loaded branch.
			if (await IsProjectAlreadyScanningAsync(_project.Id))
			{
				return 31;
			}

			// The loaded branch name takes precedence; with neither a loaded branch nor a given
			// name, RefreshSourcesAsync uploads to a new branch.
			await RefreshSourcesAsync(_branch?.Name ?? branchName, usedAiprojSettingsFile, CancellationToken.None);

			await _licenseService.RefreshAsync();

			// Settings cached by project creation are reused; otherwise they are fetched, and
			// their languages are checked against the refreshed license.
			_projectSettings ??= await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(_project.Id);
			var languages = _projectSettings.Languages.Select(x => x.ToProgrammingLanguageGroup()).ToArray();
			await _licenseValidator.ValidateLanguagesLicencesAsync(languages);

			// Upload-only runs stop after the upload and license check and report success.
			if (onlyUpload)
			{
				Console.WriteLine("Scan is disabled, all done");
				return 0;
			}

			try
			{
				// The scan starts on the loaded branch, which the upload step set if it was
				// missing.
				var scanResultId = await _apiFacade.ScanApiClient.StartScanAsync(_branch.Id, _isIncremental ? ScanType.Incremental : ScanType.Full, _additionalParameters);
				_scanResultId = scanResultId;
			}
			catch (EnterpriseApiException ex)
			{
				// Known start errors map to 28 (no agent), 31 (already scanning) and 34 (no scan
				// modules); any other server error is logged and gives 1000.
				switch (ex.ErrorModel.ErrorCode)
				{
					case ApiErrorType.NoActiveScanAgent:
						_logger.LogError("No active scan agents are found");
						return 28;
					case ApiErrorType.ProjectAlreadyScanning:
						_logger.LogError("Scan for project {} is already running", projectName);
						return 31;
					case ApiErrorType.AnyProjectScanModuleIsNotSelected:
						_logger.LogError("No selected scan modules in project settings");
						return 34;
				}

				_logger.LogError(ex.Message);
				return 1000;
			}

			_logger.LogInformation("The scan is sent to the queue");

			if (!_noWait)
			{
				// The status cache must know both ids before WaitScanFinishAsync starts polling.
				_cachedScanStatusService.Initialize(_project.Id, _scanResultId);
				(ScanProgressModel progress, ScanStatisticModel statistic) = await WaitScanFinishAsync();
				// A missing policy state counts as not violated because GetValueOrDefault yields
				// the enum default.
				_policyApproved = statistic.PolicyState.GetValueOrDefault() != PolicyState.Violated;

				var scanErrors = await _apiFacade.ProjectApiClient.GetScanErrorsAsync(_project.Id, _scanResultId);

				// An aborted scan returns 100 before any scan errors are examined.
				if (progress.Stage == Stage.Aborted)
				{
					return 100;
				}

				if (scanErrors.Any())
				{
					foreach (var error in scanErrors)
					{
						if (error.Level <= ErrorLevel.Warning || error.IsCritical)
						{
							_logger.LogError("Error type: {}", error.ErrorType);

							if (error.ErrorType == "CoreNotFound")
							{
								_logger.LogError("Core: {}", (error.Error as CoreNotFoundErrorModel).CoreType);
							}

							_logger.LogDebug("Error message: \"{}\"", error.Message);
						}
					}
					// For a failed scan the exit code comes from the error priority in
					// GetExitCodeByErrors.
					if (progress.Stage == Stage.Failed)
					{
						return GetExitCodeByErrors(scanErrors);
					}

					if (!_policyApproved)
					{
						return 60;
					}

					// Unlike GetExitCodeByErrors, any ScanAgentError is accepted here regardless
					// of its level.
					var agentError = scanErrors.FirstOrDefault(error => error.ErrorType == "ScanAgentError");
					if (agentError is not null)
						return (agentError.Error as ScanAgentErrorModel).ExitCode;
					// For example, a completed scan with only a non-agent warning and an approved
					// policy returns 6.
					return 6; // Scanning failed by unknown reason
				}

				if (!_policyApproved)
				{
					// Exit code 10 means no scan errors were reported but the security policy was
					// violated.
					return 10;
				}
			}
			else
			{
				// With no-wait, the run returns 0 right after queuing and prints the ids needed
				// for a later status check.
				Console.WriteLine($"You have started the asynchronous scan\nCheck the scan status with --status --project-id {_project.Id:N} --scan-result-id {_scanResultId:N}");
			}

			return 0;
		}

		private async Task<bool> IsProjectAlreadyScanningAsync(Guid projectId)
		{
			var scanQueues = await _apiFacade.ScanApiClient.GetScanQueueAsync();
			// The queue entry must match both the project and the currently loaded branch id.
			return scanQueues.Any(x => x.ProjectId == projectId && x.BranchId == _branch?.Id);
		}

		public Task<int> RunByScanResultAsync(Guid projectId, Guid branchId, Guid scanResultId, SystemPath scanTarget, bool incremental)
		{
			return Task.FromResult(0);
		}

		public Task<int> RunListScansAsync(string projectName)
		{
			return Task.FromResult(0);
		}

		public Task<int> RunExportProjectSettingsAsync(string projectName, SystemPath fileName)
		{
			return Task.FromResult(0);
		}

		/// <summary>
		/// Update project settings
		/// </summary>
		/// <param name="settings">Settings file model</param>
		public async Task UpdateProjectSettingsAsync(AiprojSettingsFile settings)
		{
			try
			{
				// A missing project is created from the settings file and the method returns
				// without the separate update step; other server errors are converted to specific
				// exceptions.
				_project = await _apiFacade.ProjectApiClient.GetProjectAsync(settings.ProjectName);
			}
			catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ProjectNotFound)
			{
				await CreateProjectInternalAsync(settings);
				return;
			}
			catch (EnterpriseApiException ex)
			{
				throw CastToSpecificException(ex);
			}

			await UpdateCommonProjectSettingsInnerAsync(settings);
		}

		/// <summary>
		/// Create project on server
		/// </summary>
		/// <param name="settingsFile">Project settings file model</param>
		private async Task CreateProjectInternalAsync(AiprojSettingsFile settingsFile)
		{
			try
			{
				// The settings file is mapped to the server model, and the project is created as
				// non-temporary.
				var createProjectParameters = new ExtendedCreateProjectModel
				{
					Settings = _mapper.Map<ExtendedProjectSettingsModel>(settingsFile),
					IsTemp = false
				};

				// With no languages in the file, detected and licensed languages are used, along
				// with per-language default settings.
				if (createProjectParameters.Settings.Languages.IsNullOrEmpty())
				{
					await SetupAutoDetectedLanguagesAsync(createProjectParameters.Settings);
				}

				if (settingsFile.MailingProjectSettings?.MailProfileName != null)
				{
					// A named mail profile is looked up and its id attached to the mapped report
					// settings.
					var mailProfile = await _apiFacade.ProjectApiClient.GetMailProfileByNameAsync(settingsFile.MailingProjectSettings.MailProfileName);

					createProjectParameters.Settings.ReportAfterScan.MailProfileId = mailProfile.Id;
				}
				else
				{
					// Without a profile name, mailing after scans is disabled but any recipients
					// from the file are kept, defaulting to an empty list.
					createProjectParameters.Settings.ReportAfterScan = new MailingProjectSettingsModel()
					{
						Enabled = false,
						MailProfileId = null,
						EmailRecipients = settingsFile.MailingProjectSettings?.EmailRecipients ?? [],
					};
				}

				var projectId = await _apiFacade.ProjectApiClient.CreateProjectWithExtendedSettingsAsync(createProjectParameters);

				// Custom PM rules and security policies are saved only when their flags are set.
				// Policies are enabled here with empty policy text.
				if (settingsFile.UseCustomPmRules)
				{
					var analysisRules = new AnalysisRulesModel
					{
						PmRules = new PmRulesBaseModel
						{
							UseRules = settingsFile.UseCustomPmRules
						}
					};

					await _apiFacade.ProjectApiClient.SaveAnalysisRulesAsync(projectId, analysisRules);
				}

				if (settingsFile.UseSecurityPolicies)
				{
					var securityPolicies = new SecurityPoliciesModel
					{
						CheckSecurityPolicyAccordance = settingsFile.UseSecurityPolicies,
						SecurityPolicies = String.Empty,
					};

					await _apiFacade.ProjectApiClient.SavePoliciesRulesAsync(projectId, securityPolicies);
				}

				// The project is read back so that _project holds the server's view, including its
				// id.
				var project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectId);
				_project = project;
			}
			catch (EnterpriseApiException ex)
			{
				throw CastToSpecificException(ex);
			}

			_logger.LogInformation("The project is created");
			// The created project's settings are cached so RunByProjectNameAsync does not fetch
			// them again.
			var projectSettings = await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(_project.Id);
			_projectSettings = projectSettings;
		}

		/// <summary>
		/// Set default language-specific scan settings for empty settings
		/// </summary>
		/// <param name="settingsModel">Project settings</param>
		private void SetupLanguageSpecificDefaultSettings(ProjectSettingsUpdateModel settingsModel)
		{
			// Defaults come from a fresh ScanSettings. Each ??= below fills a language section
			// only when it is still null, so existing settings are kept.
			var defaultSettings = ScanSettingsDefaults.SetDefaultsCoreSettings(new ScanSettings());
			if (settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.CSharp) ||
			    settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.VbNet)) settingsModel.DotNetSettings ??= _mapper.Map<DotNetSettingsModel>(defaultSettings.DotNetSettings);
			if (settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Go)) settingsModel.GoSettings ??= _mapper.Map<GoSettingsModel>(defaultSettings.GoSettings);
			if (settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.JavaScript)) settingsModel.JavaScriptSettings ??= _mapper.Map<JavaScriptSettingsModel>(defaultSettings.JavaScriptSettings);
			if (settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Java)) settingsModel.JavaSettings ??= _mapper.Map<JavaSettingsModel>(defaultSettings.JavaSettings);
			if (settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Php)) settingsModel.PhpSettings ??= _mapper.Map<PhpSettingsModel>(defaultSettings.PhpSettings);
			if (settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Python)) settingsModel.PythonSettings ??= _mapper.Map<PythonSettingsModel>(defaultSettings.PythonSettings);
			if (settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Ruby)) settingsModel.RubySettings ??= _mapper.Map<RubySettingsModel>(defaultSettings.RubySettings);
			// Because && binds tighter than ||, the taint-analysis check applies only to
			// JavaScript. For example, Cpp alone always gets PmTaintSettings, while JavaScript
			// gets them only when its defaults enable taint analysis.
			if (settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.ObjectiveC)
				|| settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Swift)
				|| settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Kotlin)
				|| settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Vb)
				|| settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.Cpp)
				|| settingsModel.Languages.Contains(LegacyProgrammingLanguageGroup.JavaScript)
				&& defaultSettings.JavaScriptSettings.UseTaintAnalysis)
				settingsModel.PmTaintSettings ??= _mapper.Map<PmTaintSettingsModel>(defaultSettings.PmTaintSettings);
		}

		/// <summary>
		/// Generate project settings model, update from file, save to server and return updated object from server
		/// </summary>
		/// <param name="settingsFile">Project settings file model</param>
		private async Task UpdateCommonProjectSettingsInnerAsync(AiprojSettingsFile settingsFile)
		{
			try
			{
				// Server settings are merged with the file first; black-box settings are then
				// mapped straight from the file.
				var settingsModel = await GenerateProjectSettingsFromFileAsync(settingsFile);

				var extendedSettingsModel = _mapper.Map<ExtendedProjectSettingsModel>(settingsModel);
				extendedSettingsModel.BlackBoxSettings = _mapper.Map<BlackBoxSettingsModel>(settingsFile);

				// PM rules are saved on every update, taking their flag from the file.
				var analysisRulesModel = new AnalysisRulesModel
				{
					PmRules = new PmRulesBaseModel
					{
						UseRules = settingsFile.UseCustomPmRules
					}
				};

				// The stored policy text is kept and only the check flag follows the file; null
				// text is replaced by an empty string.
				var securityPoliciesModel = await _apiFacade.ProjectApiClient.GetPoliciesRulesAsync(_project.Id);
				securityPoliciesModel.CheckSecurityPolicyAccordance = settingsFile.UseSecurityPolicies;
				securityPoliciesModel.SecurityPolicies ??= String.Empty;

				// With no languages in the file, a user-edited language list on the server is
				// kept; otherwise languages are detected again from the scan directory.
				if (extendedSettingsModel.Languages.IsNullOrEmpty())
				{
					if (await UserExplicitlyChangedLanguagesAsync())
					{
						extendedSettingsModel.Languages = (await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(_project.Id)).Languages;
					}
					else
					{
						await SetupAutoDetectedLanguagesAsync(extendedSettingsModel);
					}
				}

				// Settings, rules and policies are saved in three separate requests; a failure in
				// a later one leaves the earlier ones applied.
				await _apiFacade.ProjectApiClient.UpdateProjectSettingsWithExtendedModelAsync(this._project.Id, extendedSettingsModel);
				await _apiFacade.ProjectApiClient.SaveAnalysisRulesAsync(this._project.Id, analysisRulesModel);
				await _apiFacade.ProjectApiClient.SavePoliciesRulesAsync(this._project.Id, securityPoliciesModel);
			}
			catch (EnterpriseApiException ex)
			{
				throw CastToSpecificException(ex);
			}
		}

		private async Task<bool> UserExplicitlyChangedLanguagesAsync()
		{
			var projectSettings = await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(this._project.Id);
			// The comparison is order-sensitive. Distribution keys [Java, Go] against languages
			// [Go, Java] count as an explicit change.
			return !projectSettings.LangPercentDistribution.Keys.SequenceEqual(projectSettings.Languages);
		}

		private async Task SetupAutoDetectedLanguagesAsync(ProjectSettingsUpdateModel projectSettings)
		{
			// Languages are detected from the scan directory, restricted to licensed ones and
			// converted to legacy groups. Defaults are then added for the chosen groups.
			var languages = ProgrammingLanguageDetectorSingleton.Instance.DetectPercentOfLanguagesByEntryFolder(_scanDirectory);
			var languagesByType = ProgrammingLanguageDetectorSingleton.Instance.ConvertToProgrammingLanguages(languages);
			var avaibleProgrammingLanguages = await this.FilterLanguagesByLicenseAsync(languagesByType);
			var avaibleLegacyProgrammingLanguageGroup = avaibleProgrammingLanguages.ToProgrammingLanguages().ToLegacyProgrammingLanguageGroups().ToArray();
			projectSettings.Languages = avaibleLegacyProgrammingLanguageGroup;

			this.SetupLanguageSpecificDefaultSettings(projectSettings);
		}

		/// <summary>
		/// Generate project settings model by merged local file, server file and settings file model
		/// </summary>
		/// <param name="settings">Project settings file model</param>
		/// <returns>Project settings model for server request</returns>
		private async Task<ProjectSettingsUpdateModel> GenerateProjectSettingsFromFileAsync(AiprojSettingsFile settings)
		{
			var existingSettingsModel = await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(this._project.Id);

			// The server's report settings are kept so they can be restored if the mapping leaves
			// ReportAfterScan null.
			var mailingSettings = existingSettingsModel.ReportAfterScan;

			// The mapper writes the file's values onto the fetched server settings instead of
			// creating a new object.
			_mapper.Map(settings, existingSettingsModel);

			if (existingSettingsModel.ReportAfterScan != null)
			{
				// A profile id is filled in only when none is set and the file names a profile.
				if (!existingSettingsModel.ReportAfterScan.MailProfileId.HasValue)
				{
					if (!string.IsNullOrWhiteSpace(settings.MailingProjectSettings?.MailProfileName))
					{
						var mailProfile = await _apiFacade.ProjectApiClient.GetMailProfileByNameAsync(settings.MailingProjectSettings.MailProfileName);
						existingSettingsModel.ReportAfterScan.MailProfileId = mailProfile.Id;
					}
				}
			}

			existingSettingsModel.ReportAfterScan ??= mailingSettings;

			return existingSettingsModel;
		}

		/// <summary>
		/// Save security policies from file for existing project
		/// </summary>
		/// <param name="projectName">Project name</param>
		/// <param name="policyFilePath">Path to security policies file</param>
		public async Task<int> UpdatePolicyAsync(string projectName, SystemPath policyFilePath)
		{
			try
			{
				this._project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectName);
			}
			catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ProjectNotFound)
			{
				// A missing project becomes ProjectNotFoundException; other server errors
				// propagate unchanged.
				throw new ProjectNotFoundException($"The \"{projectName}\" project is not found", ex);
			}

			await SavePoliciesAsync(policyFilePath);
			return 0;
		}


		/// <summary>
		/// Get scan results progress and result by ScanResultId
		/// </summary>
		/// <param name="projectId">Project ID</param>
		/// <param name="scanResultId">Scan result ID</param>
		public async Task<int> GetScanInfoAsync(Guid projectId, Guid scanResultId)
		{
			ProjectModel project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectId);
			this._project = project;

			// Exit code 4 means the project lookup returned null.
			if (_project == null)
			{
				return 4;
			}

			_scanResultId = scanResultId;

			var progress = await _apiFacade.ProjectApiClient.GetScanProgressAsync(_project.Id, _scanResultId);
			var statistic = await _apiFacade.ProjectApiClient.GetScanStatisticAsync(_project.Id, _scanResultId);

			// print statistic
			if (progress.Stage.IsFinished())
			{
				var scanErrors = await _apiFacade.ProjectApiClient.GetScanErrorsAsync(_project.Id, _scanResultId);
				var (state, exitCode) = progress.Stage switch
				{
					Stage.Failed => ("failed", GetExitCodeByErrors(scanErrors)),
					Stage.Aborted => ("aborted", 100),
					_ => ("completed", 0),
				};

				_logger.LogInformation("Scanning of project '{}' was {}", _project.Name, state);
				await PrintScanResultStatisticAsync(statistic);
				return exitCode;
			}

			// For an unfinished scan, waiting returns 100 when it is aborted and 10 when the
			// policy is violated. Scan errors are not inspected on this path.
			if (!_noWait)
			{
				_cachedScanStatusService.Initialize(_project.Id, _scanResultId);
				(ScanProgressModel finalProgress, ScanStatisticModel finalStatistic) = await WaitScanFinishAsync();

				if (finalProgress.Stage == Stage.Aborted)
				{
					return 100;
				}
				if (finalStatistic.PolicyState.GetValueOrDefault() == PolicyState.Violated)
				{
					return 10;
				}
			}
			else
			{
				// With no-wait, the status is printed once and the method returns 0.
				await PrintCurrentScanInfoAsync();
			}

			return 0;
		}

		/// <summary>
		/// Print current scan progress and agent statistics
		/// </summary>
		private async Task PrintCurrentScanInfoAsync()
		{
			// Both Free and Busy agents are counted. For example, three such agents of which one
			// has a project id and progress log "Used agents: 1/3".
			var notBusyScanAgents = (await _apiFacade.ScanApiClient.GetAllAgentsAsync())
				.Where(agent => agent.StatusType is ScanAgentStatusType.Free or ScanAgentStatusType.Busy)
				.ToList();
			var busyAgentsCount = notBusyScanAgents.Count(x => x.ProjectId.HasValue && x.Progress != null);
			_logger.LogInformation("Used agents: {}/{}", busyAgentsCount, notBusyScanAgents.Count);
			var remoteScanQueue = await _apiFacade.ScanApiClient.GetScanQueueAsync();
			var remoteScan = remoteScanQueue.FirstOrDefault(x => x.ProjectId == _project.Id);

			// The queue position is 1-based after sorting the whole queue by queuing time.
			if (remoteScan is { StatusType: ScanStatusType.Queued })
			{
				var sortedScanQueue = remoteScanQueue.OrderBy(x => x.QueuingDateTime).ToList();
				_logger.LogInformation("Project position in the scan queue: {}/{}", sortedScanQueue.IndexOf(x => x.ProjectId == _project.Id) + 1, sortedScanQueue.Count);
			}

			var progress = await _cachedScanStatusService.GetScanProgressAsync();
			var statistic = await _cachedScanStatusService.GetScanStatisticAsync();

			// Without a cached status nothing more is printed.
			if (progress is null || statistic is null)
			{
				return;
			}

			var scanStage = progress.Stage;
			// Stage and sub-stage are joined without a separator. The percentage is omitted for
			// finished stages and for Preparing.
			var statusMessage = $"{scanStage}{progress.SubStage}";
			if (!scanStage.IsFinished() && scanStage != Stage.Preparing)
			{
				statusMessage += $" {progress.Value}%";
			}

			_logger.LogInformation(statusMessage);

			// File counts and duration are shown only for stages at or after Core in enum order.
			if (scanStage != Stage.Preparing && scanStage >= Stage.Core)
			{
				_logger.LogInformation("Files: {} / Scanned files: {}", statistic.FilesTotal, statistic.FilesScanned);
				_logger.LogInformation("Scan duration: {}", statistic.ScanDuration);
			}
		}

		/// <summary>
		/// Print scan result statistic and policy rules
		/// </summary>
		/// <param name="scanStatistic">Scan statistic</param>
		private async Task PrintScanResultStatisticAsync(ScanStatisticModel scanStatistic)
		{
			_logger.LogInformation("Scanned files: {}", scanStatistic.FilesScanned);
			_logger.LogInformation("High-severity vulnerabilities: {}", scanStatistic.High);
			_logger.LogInformation("Medium-severity vulnerabilities: {}", scanStatistic.Medium);
			_logger.LogInformation("Low-severity vulnerabilities: {}", scanStatistic.Low);
			_logger.LogInformation("Potential vulnerabilities: {}", scanStatistic.Potential);
			_logger.LogInformation("Policy state: {}", scanStatistic.PolicyState);
			// Policy rules are fetched and logged only when the policy state differs from the enum
			// default.
			if (scanStatistic.PolicyState != default(PolicyState))
			{
				var securityPoliciesModel = await _apiFacade.ProjectApiClient.GetPoliciesRulesAsync(this._project.Id);
				var policies = securityPoliciesModel.SecurityPolicies;
				LogPolicyRules(policies);
			}
		}

		private void LogPolicyRules(string policies)
		{
			// Policy text is split on newlines, and each line is trimmed and joined with spaces,
			// so the rules appear as one log line.
			var lines = policies.Split(Environment.NewLine).Select(line => line.Trim()).ToArray();
			_logger.LogInformation(String.Join(" ", lines));
		}

		/// <summary>
		/// Localize a string
		/// </summary>
		/// <remarks>Temporary method to mark all strings that need to be localized</remarks>
		/// <param name="str">A string that requires localization</param>
		public static string Localize(string str)
		{
			// Returns the input unchanged.
			return str;
		}

		public Task StopAsync()
		{
			// A second call after the run has finished does nothing.
			if (_scanFinished)
			{
				return Task.CompletedTask;
			}

			// Marking the run finished ends the wait loop; subscriptions are removed, but
			// _cancellation is not cancelled here.
			_scanFinished = true;

			return UnsubscribeOnNotificationsAsync();
		}
	}
}
