/*
 * Runs a command-line scan of one project through a server API and turns the outcome into a
 * numeric exit code. RunByProjectNameAsync loads the project, refreshes its sources from version
 * control or a local folder, checks that the license covers the project's languages and queues a
 * scan. Unless waiting is turned off, it then waits for the scan to end. The wait is event driven:
 * notification handlers set the shared fields _scanFinished, _finishReason and _policyApproved,
 * and a one-second polling loop in WaitScanFinishAsync reads them. When the completion event
 * arrives, reports are downloaded into a temporary folder and moved into the reports folder.
 * Helpers read _project and _scanResultId, so an entry method must set those first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using AI.Cli.Shell.Services;
using AI.Common;
using AI.Common.BaseScanAgent;
using AI.Common.Exceptions;
using AI.Common.Interfaces;
using AI.Enterprise.Contracts;
using AI.Enterprise.Contracts.ApiException;
using AI.Enterprise.Contracts.FileContent.Queue;
using AI.Enterprise.Contracts.Model;
using AI.Enterprise.Contracts.Model.ProjectWizard;
using AI.Enterprise.Contracts.Model.ScanScheduler;
using AI.Enterprise.Contracts.ScanScheduler;
using License.Common;
using AutoMapper;
using Logger.Common;
using Messages.Common;
using Messages.DataContracts;
using Messages.DataContracts.Common;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Queue;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using ProgrammingLanguage = Messages.DataContracts.ProgrammingLanguage;

namespace AI.Cli.Shell
{
	internal partial class FlowProcessor : IFlowProcessor
	{
		/// <summary>
		/// Passed unchanged to StartScanAsync as extra scan parameters.
		/// </summary>
		private readonly IReadOnlyDictionary<string, string> _additionalParameters;

		// Instance fields
		private readonly ILogger _logger;
		/// <summary>
		/// Gateway for every server call in this class: scan, project, file content, store and
		/// notification clients.
		/// </summary>
		private readonly ApiClientFacade _apiFacade;
		private readonly ILicenseService _licenseService;

		/// <summary>
		/// Scan wizard options
		/// </summary>
		private ProjectSettingsModel _projectSettings;

		// The scanning is finished, because of the error or because the scanning is completed
		private bool _scanFinished;

		// The project is created by parameters, not on the web
		private bool _projectWasCreatedByParam;

		// The scan result identifier handles by events
		private Guid _scanResultId;

		// It is a project for scanning
		private ProjectModel _project;

		// The reason for PA client shutting down
		private Exception _finishReason;

		/// <summary>
		/// Starts true and is changed only by OnScanFinishedHandlerAsync; a Rejected policy state
		/// makes it false, which RunByProjectNameAsync turns into exit code 60 (with errors) or 10
		/// (without).
		/// </summary>
		private bool _policyApproved = true;

		/// <summary>
		/// When true, RunByProjectNameAsync returns right after queuing and GetScanInfoAsync prints
		/// current progress instead of waiting.
		/// </summary>
		private readonly bool _noWait;
		/// <summary>
		/// Selects ScanType.Incremental when true, otherwise ScanType.Full.
		/// </summary>
		private readonly Boolean _isIncremental;
		private readonly string _politicsPath;
		private readonly string _scanDirectory;
		/// <summary>
		/// Reports are downloaded only when this is not blank and _reportsFolder is not empty; its
		/// content is otherwise unused here.
		/// </summary>
		private readonly string _reports;
		/// <summary>
		/// Destination folder into which downloaded report files are moved.
		/// </summary>
		private readonly string _reportsFolder;

		/// <summary>
		/// Cancelled by OnScanRemovedAsync and OnProjectDeleted; its token ends the queue-polling
		/// delay in OnScanFinishedHandlerAsync. It is never recreated, so once cancelled it stays
		/// cancelled for this instance.
		/// </summary>
		private readonly CancellationTokenSource _cancellation;

		/// <summary>
		/// Used to map an AiprojSettingsFile to ScanSettings before validation.
		/// </summary>
		private readonly IMapper _mapper;

		public FlowProcessor(
			ILogger logger,
			ApiClientFacade apiFacade,
			bool noWait,
			IReadOnlyDictionary<string, string> additionalParameters,
			bool isIncremental,
			string scanDirectory,
			string politicsPath,
			string reports,
			string reportsFolder,
			ILicenseService licenseService,
			IMapper mapper
			)
		{
			// A null logger is replaced so later logging calls need no null checks.
			_logger = logger ?? NullLogger.Instance;
			_apiFacade = apiFacade;
			_noWait = noWait;
			_additionalParameters = additionalParameters;
			_isIncremental = isIncremental;
			_scanDirectory = scanDirectory;
			_politicsPath = politicsPath;
			_reports = reports;
			_reportsFolder = reportsFolder;
			_licenseService = licenseService;

			_cancellation = new CancellationTokenSource();

			_mapper = mapper;
		}

		/// <summary>
		/// Returns an exit code: 31 if the project is already queued, 28 if no scan agents are
		/// active, otherwise the result of the waited scan or 0 when not waiting. LoadProjectAsync
		/// must leave _project and _projectSettings set, because both are read right after it.
		/// </summary>
		public async Task<int> RunByProjectNameAsync(string projectName, bool createProjectIfNotExist, bool usedAiprojSettingsFile = false)
		{
			await LoadProjectAsync(projectName, createProjectIfNotExist);

			// Checked before sources are refreshed, so an already queued project returns 31
			// without uploading anything.
			if (await IsProjectAlreadyScanningAsync(_project.Id))
			{
				return 31;
			}

			await RefreshSourcesAsync(usedAiprojSettingsFile, CancellationToken.None);

			// Refreshed before the checks below so validity and languages reflect the current
			// license.
			await _licenseService.RefreshAsync();

			var languages = _projectSettings.ProgrammingLanguageGroup.ToProgrammingLanguages();
			// The Count check matters because All is true for an empty set: a language group that
			// maps to no languages would otherwise pass.
			if (!_licenseService.IsValid()
				|| !languages.All(x => _licenseService.ContainsLanguage(x))
				|| languages.Count() <= 0)
			{
				throw new InvalidLicenseException("Invalid license");
			}

			try
			{
				// If StartScanAsync throws an EnterpriseApiException with any other error code, it
				// is rethrown to the caller.
				_scanResultId = await _apiFacade.ScanApiClient.StartScanAsync(_project.Id, _isIncremental ? ScanType.Incremental : ScanType.Full, _additionalParameters);
			}
			catch (EnterpriseApiException apiEx)
			{
				// Only these two error codes are turned into exit codes; any other API error
				// propagates.
				if (apiEx.ErrorModel.ErrorCode == ApiErrorCode.NoActiveServices)
				{
					// Patch for build systems automation
					Console.WriteLine("No active scan agents are found");
					return 28;
				}
				if (apiEx.ErrorModel.ErrorCode == ApiErrorCode.ScanAlreadyRunned)
				{
					return 31;
				}
				throw;
			}

			_logger.LogInformation("The scan is sent to the queue");

			if (!_noWait)
			{
				// Returns only after the completion event or a finish reason; a finish reason is
				// thrown from inside.
				ScanResultModel scanResult = await WaitScanFinishAsync();

				// Errors are fetched before the stage checks, but an Aborted stage still returns
				// 100 even when errors exist.
				System.Collections.Generic.IReadOnlyCollection<ScanErrorModel> errors = await _apiFacade.ProjectApiClient.GetScanErrorsAsync(_project.Id, scanResult.Id);

				if (scanResult.Progress.Stage == Stage.Aborted)
				{
					return 100;
				}

				if (errors.Any())
				{
					foreach (var error in errors)
					{
						// Only errors whose Level compares at or below Debug, or that are
						// critical, are logged; the rest still count toward the exit code.
						if (error.Level <= LogLevel.Debug || error.IsCritical)
						{
							_logger.LogError("Error type: {}", error.ErrorType);
							_logger.LogDebug("Error message: \"{}\"", error.Message);
						}
					}

					// Precedence with errors: Failed stage maps through GetExitCodeByErrors, then
					// a rejected policy gives 60, then the first ScanAgentError supplies its own
					// exit code, else 6.
					if (scanResult.Progress.Stage == Stage.Failed)
					{
						return GetExitCodeByErrors(errors);
					}

					if (!_policyApproved)
					{
						return 60;
					}

					var errorScanAgent = errors.FirstOrDefault(error => error.ErrorType == "ScanAgentError");

					if (errorScanAgent != null)
					{
						// Assumes the Error of a ScanAgentError entry is a ScanAgentErrorModel;
						// any other type makes this cast throw.
						return ((ScanAgentErrorModel)errorScanAgent.Error).ExitCode;
					}

					return 6;
				}

				if (!_policyApproved)
				{
					return 10;
				}
			}
			else
			{
				// The N format prints each Guid as 32 hex digits without hyphens, ready to paste
				// into the --status command.
				Console.WriteLine($"You have started the asynchronous scan\n" +
					$"Check the scan status with --status --project-id {_project.Id:N} --scan-result-id {_scanResultId:N}");
			}

			return 0;
		}

		/// <summary>
		/// Any queue entry with this project ID counts, whatever its status.
		/// </summary>
		private async Task<bool> IsProjectAlreadyScanningAsync(Guid projectId)
		{
			var scanQueueis = await _apiFacade.ScanApiClient.GetScanQueueAsync();
			var existingScanInQueue = scanQueueis.Any(x => x.ProjectId == projectId);
			return existingScanInQueue;
		}

		/// <summary>
		/// Polls _scanFinished once a second; the ScanCompleted handler, OnProjectDeleted and
		/// StopAsync set it. After 30 ticks (about 30 seconds) progress is printed and the counter
		/// resets, unless a finish reason is already set.
		/// </summary>
		private async Task<ScanResultModel> WaitScanFinishAsync()
		{
			_logger.LogInformation("Waiting");

			// Subscribes on the notification events to make effective scan waiting
			await SubscribeOnNotificationsAsync();

			// Every 30 seconds the app prints the scanning statistic
			int secondsCount = 0;

			// Scanning of all projects are finished
			while (!_scanFinished)
			{
				await Task.Delay(1000);
				secondsCount++;
				if (secondsCount == 30 && _finishReason == null)
				{
					await PrintCurrentScanInfoAsync();
					secondsCount = 0;
				}
			}

			// Removes event subscriptions
			await UnsubscribeOnNotificationsAsync();

			// Set by OnProjectDeleted (ProjectDeletedException) or by a report IOException
			// (InvalidReportsFolderException).
			if (_finishReason != null)
			{
				// This exception is handled in the top-level handler
				throw _finishReason;
			}

			// LOGGING
			ScanResultModel scanResult = await _apiFacade.ProjectApiClient.GetScanResultAsync(_project.Id, _scanResultId);
			await PrintScanResultStatisticAsync(scanResult.Statistic);

			return scanResult;
		}

		public Task<int> RunByScanResultAsync(Guid projectId, Guid scanResultId)
		{
			return Task.FromResult(0);
		}

		public Task<int> RunListScansAsync(string projectName)
		{
			return Task.FromResult(0);
		}

		public Task<int> RunCompareScansAsync(string projectName, Guid scanResultId, Guid otherScanResultId)
		{
			return Task.FromResult(0);
		}

		public Task<int> RunExportProjectSettingsAsync(string projectName, string fileName)
		{
			return Task.FromResult(0);
		}

		/// <summary>
		/// _project must be set before SavePoliciesAsync, which sends the policies for _project.Id.
		/// </summary>
		public async Task<int> UpdatePolicyAsync(string projectName, string policyFilePath)
		{
			ProjectModel project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectName);
			if (project == null)
			{
				throw new ProjectNotFoundException($"The \"{projectName}\" project is not found");
			}
			else
			{
				_project = project;
			}

			await SavePoliciesAsync(policyFilePath);


			return 0;
		}



		/// <summary>
		/// Returns 4 when the project is missing. Finished scans are reported immediately;
		/// otherwise it waits or only prints progress, depending on _noWait.
		/// </summary>
		public async Task<int> GetScanInfoAsync(Guid projectID, Guid scanResultID)
		{
			ProjectModel project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectID);
			if (project == null)
			{
				return 4;
			}
			_project = project;
			_scanResultId = scanResultID;

			ScanResultModel scanResult = await _apiFacade.ProjectApiClient.GetScanResultAsync(project.Id, _scanResultId);
			Stage scanProgressStage = scanResult.Progress.Stage;

			if (scanProgressStage == Stage.Completed || scanProgressStage == Stage.Aborted || scanProgressStage == Stage.Failed)
			{
				var errors = await _apiFacade.ProjectApiClient.GetScanErrorsAsync(_project.Id, scanResult.Id);

				// Pairs a log label with an exit code: Failed maps through the errors, Aborted
				// gives 100, Completed gives 0.
				var stageInfo = scanProgressStage switch
				{
					Stage.Failed => ("failed", GetExitCodeByErrors(errors)),
					Stage.Aborted => ("aborted", 100),
					_ => ("completed", 0)
				};

				_logger.LogInformation("Scanning of project '{}' was {}", project.Name, stageInfo.Item1);

				var statistic = scanResult.Statistic;
				await PrintScanResultStatisticAsync(statistic);

				return stageInfo.Item2;
			}
			else
			{
				// Here a rejected policy is read from the waited result's statistic rather than
				// from _policyApproved.
				if (!_noWait)
				{
					ScanResultModel scanResultWaited = await WaitScanFinishAsync();

					if (scanResultWaited.Progress.Stage == Stage.Failed)
					{
						return GetExitCodeByErrors(await _apiFacade.ProjectApiClient.GetScanErrorsAsync(_project.Id, scanResultWaited.Id));
					}

					if (scanResultWaited.Progress.Stage == Stage.Aborted)
					{
						return 100;
					}
					else if (scanResultWaited.Statistic.PolicyState == PolicyState.Rejected)
					{
						return 10;
					}
				}
				else
				{
					await PrintCurrentScanInfoAsync();
				}
			}

			return 0;
		}

		#region Logging

		/// <summary>
		/// Agents that are Free or Busy count as available; running agents are those with both a
		/// project and a progress. Example: three available agents, one running, logs "Used agents:
		/// 1/3".
		/// </summary>
		private async Task PrintCurrentScanInfoAsync()
		{
			var agents = await _apiFacade.ScanApiClient.GetAllAgentsAsync();
			var availableAgents = agents
				.Where(agent => agent.StatusType == ScanAgentStatusType.Free || agent.StatusType == ScanAgentStatusType.Busy);

			int runningScanAgents = availableAgents.Count(x => x.ProjectId != null && x.Progress != null);
			_logger.LogInformation("Used agents: {}/{}", runningScanAgents, availableAgents.Count());

			var scanQueue = await _apiFacade.ScanApiClient.GetScanQueueAsync();

			var projectScan = scanQueue.FirstOrDefault(x => x.ProjectId == _project.Id);

			// Queue position is shown only while the scan is waiting. The queue is sorted by
			// queuing time, and the position is 1-based, so the earliest entry is 1.
			if (projectScan != null && projectScan.StatusType == ScanStatusType.InQueue)
			{
				List<ScanQueueModel> sortedScanQueue = scanQueue.OrderBy(x => x.QueuingDateTime).ToList();

				_logger.LogInformation("Project position in the scan queue: {}/{}",
					sortedScanQueue.IndexOf(x => x.ProjectId == _project.Id) + 1, sortedScanQueue.Count());
			}

			var scanResult = await _apiFacade.ProjectApiClient.GetScanResultAsync(_project.Id, _scanResultId);
			if (scanResult != null)
			{
				var stage = scanResult.Progress.Stage;
				// Stage and sub-stage are joined with no separator.
				string line = string.Format("{0}{1}", stage, scanResult.Progress.SubStage);

				// A percentage is appended only for stages that are still in progress.
				if (!(stage == Stage.Completed || stage == Stage.Aborted || stage == Stage.Failed || stage == Stage.Preparing))
				{
					line += string.Format(" {0}%", scanResult.Progress.Value);
				}

				_logger.LogInformation(line);

				// Relies on the Stage enum order: file counts and duration appear for stages
				// ordered at or after Scanning, except Preparing.
				if (scanResult.Progress.Stage != Stage.Preparing && scanResult.Progress.Stage >= Stage.Scanning)
				{
					_logger.LogInformation("Files: {} / Scanned files: {}", scanResult.Statistic.FilesTotal, scanResult.Statistic.FilesScanned);
					_logger.LogInformation("Scan duration: {}", scanResult.Statistic.ScanDuration);
				}
			}
		}

		/// <summary>
		/// Policy rules are fetched from the server only when a policy state exists.
		/// </summary>
		private async Task PrintScanResultStatisticAsync(ScanStatisticModel scanStatistic)
		{
			_logger.LogInformation("Scanned files: {}", scanStatistic.FilesScanned);
			_logger.LogInformation("High-severity vulnerabilities: {}", scanStatistic.High);
			_logger.LogInformation("Meduim-severity vulnerabilities: {}", scanStatistic.Medium);
			_logger.LogInformation("Low-severity vulnerabilities: {}", scanStatistic.Low);
			_logger.LogInformation("Potential vulnerabilities: {}", scanStatistic.Potential);
			_logger.LogInformation("Policy state: {}", scanStatistic.PolicyState);

			if (scanStatistic.PolicyState != PolicyState.None)
			{
				var rules = await _apiFacade.ProjectApiClient.GetPoliciesRulesAsync(_project.Id);

				var policies = rules.SecurityPolicies;
				LogPolicyRules(policies);
			}
		}

		/// <summary>
		/// Collapses multi-line policy text onto one log line: it splits on Environment.NewLine,
		/// trims each line and joins with spaces, so lines "[", "  {...}", "]" become "[ {...} ]".
		/// </summary>
		private void LogPolicyRules(string policies)
		{
			var normalizedPolicies = policies
				.Split(Environment.NewLine)
				.Select(line => line.Trim())
				.ToArray();

			_logger.LogInformation(string.Join(" ", normalizedPolicies));
		}

		#endregion

		#region Validation



		/// <summary>
		/// Maps the file settings to ScanSettings and delegates to the IScanSettings overload.
		/// </summary>
		public Task ValidateAutocheckSettingsAsync(AiprojSettingsFile settings, bool isFromFile = false)
		{
			return ValidateAutocheckSettingsAsync(_mapper.Map<AiprojSettingsFile, ScanSettings>(settings), isFromFile);
		}

		public Task ValidateAutocheckSettingsAsync(IScanSettings settings, bool isFromFile = false)
		{
			return Task.CompletedTask;
		}

		#endregion

		#region LocalizeMessages

		public string Localize(string str)
		{
			return str;
		}

		#endregion

		#region StopAsync

		/// <summary>
		/// Setting _scanFinished lets the WaitScanFinishAsync loop exit on its next tick; the
		/// subscriptions are then removed.
		/// </summary>
		public Task StopAsync()
		{
			_scanFinished = true;
			return UnsubscribeOnNotificationsAsync();
		}

		#endregion

		/// <summary>
		/// Sources come from version control when the project has such a source, else from
		/// _scanDirectory. With neither, only a warning is logged and the scan still proceeds.
		/// </summary>
		private async Task RefreshSourcesAsync(bool usedAiprojSettingsFile, CancellationToken cancellationToken)
		{
			// Returns without error, so the caller continues with the sources already on the
			// server.
			if (await IsProjectAlreadyScanningAsync(_project.Id))
			{
				_logger.LogInformation("Cannot update the sources while the scan is running");
				return;
			}

			// If the project uses VC address as a project source
			if (_projectSettings.ProjectSource != null && _projectSettings.ProjectSource is ProjectVersionControlSourceModel)
			{
				// Subscribe on the source loading (VC loading)
				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ProjectSourceUpdatingMessage>("ProjectSourceUpdating", x =>
				{
					var progress = x.Progress;
					// Formats the stage as "stage-substage", or just the stage when there is no
					// sub-stage.
					var stage = string.IsNullOrEmpty(progress.SubStage) ? progress.Stage : string.Join("-", progress.Stage, progress.SubStage);
					_logger.LogDebug("Loading the sources: stage {} - {}%", stage.ToLower(), progress.Value);

					return Task.CompletedTask;
				}, new[] { _project.Id });

				// The finally block removes the progress subscription even when the update throws
				// or is cancelled.
				try
				{
					// Load sources from the VC
					await _apiFacade.FileContentClient.UpdateRepositoryAsync(_project.Id, null, cancellationToken: cancellationToken);
				}
				finally
				{
					// Unsubscribing from the source loading event
					await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ProjectSourceUpdating", new[] { _project.Id });
				}
			}
			// If a project has no VC source, the sources are uploaded from the local folder
			else if (!string.IsNullOrWhiteSpace(_scanDirectory))
			{
				// If source path for non VC sources is not exist it would be a error
				if (!_scanDirectory.AsPath().Exists())
				{
					_logger.LogError("Failed to find the scan target at the \"{}\" path", _scanDirectory);
					throw new EnvironmentExitException(2);
				}
				// False only for a project created from parameters without a settings file; the
				// warning below says its scan settings become defaults.
				bool keepExistingScanSettings = !_projectWasCreatedByParam || usedAiprojSettingsFile;
				if (!keepExistingScanSettings)
				{
					_logger.LogWarning("Scan settings would be set to default for project: " + _projectSettings.ProjectName);
				}
				// Upload local sources to the server
				try
				{
					await _apiFacade.StoreClient.UploadSourcesAsync(_project.Id, _scanDirectory, progress =>
					{
						_logger.LogDebug("Upload sources {}%", progress);
					}, keepExistingScanSettings, cancellationToken);
				}
				catch (Exception ex)
				{
					const string message = "Failed to update the sources";
					_logger.LogError(message);
					// Any upload failure, cancellation included, is wrapped with the original as
					// inner exception.
					throw new FailedRefreshSourcesException(message, ex);
				}
			}
			else
			{
				_logger.LogWarning("Specify the scan target");
			}
		}

		/// <summary>
		/// The four scan events are subscribed only once a scan ID exists and are filtered to it;
		/// each handler also rechecks the ID. ProjectDeleted is subscribed without a filter.
		/// </summary>
		private async Task SubscribeOnNotificationsAsync()
		{
			if (_scanResultId != Guid.Empty)
			{
				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ScanStartedMessage>("ScanStarted", x =>
				{
					if (x.Result.Id == _scanResultId)
					{
						_logger.LogInformation("Scanning");
					}
				}, new HashSet<Guid> { _scanResultId });

				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ProgressMessage>("ScanProgress", x =>
				{
					if (x.ScanResultId == _scanResultId)
					{
						var stage = x.Progress.Stage;
						if (stage != Stage.Completed &&
							stage != Stage.Aborted &&
							stage != Stage.Failed)
						{
							_logger.LogDebug("Scan duration: {}", x.Statistic.ScanDuration);

							string line = string.IsNullOrEmpty(x.Progress.SubStage) ? x.Progress.Stage.ToString()
						: string.Join("-", x.Progress.Stage, x.Progress.SubStage);
							_logger.LogDebug("{} {}%", line.ToLower(), x.Progress.Value);
							_logger.LogDebug("Files: {} / Scanned files: {}", x.Statistic.TotalFileCount, x.Statistic.ScannedFileCount);
						}
					}
					return Task.CompletedTask;
				}, new HashSet<Guid> { _scanResultId });

				// _scanFinished is set only after OnScanFinishedHandlerAsync completes, so the
				// report download finishes before the wait loop returns.
				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ScanResultMessage>("ScanCompleted", async x =>
				{
					if (x.Result.Id == _scanResultId)
					{
						var currentStage = x.Result.Progress.Stage;

						if (currentStage == Stage.Completed || currentStage == Stage.Failed || currentStage == Stage.Aborted)
						{
							await OnScanFinishedHandlerAsync(x.Result);
							_scanFinished = true;
						}
					}
				}, new HashSet<Guid> { _scanResultId });

				await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ScanResultRemovedMessage>("ScanResultRemoved", x =>
				{
					return OnScanRemovedAsync(x);
				}, new HashSet<Guid> { _scanResultId });
			}

			// No filter here; OnProjectDeleted compares the project ID itself.
			await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ProjectRemovedMessage>("ProjectDeleted", x =>
			{
				OnProjectDeleted(x);
			});
		}

		/// <summary>
		/// Polls every second while the server still reports the result as run from the queue, then
		/// downloads reports unless the scan aborted or failed, then records the policy state. If
		/// anything before the assignment throws, _policyApproved keeps its previous value.
		/// </summary>
		private async Task OnScanFinishedHandlerAsync(Messages.DataContracts.ScanResult scanResult)
		{
			var scanStage = scanResult.Progress.Stage;

			try
			{
				// even the scan is completed we wait for the queue to stop
				while (await isRunFromQueueAsync(_apiFacade, _project.Id, _scanResultId, _cancellation.Token))
				{
					await Task.Delay(1000, _cancellation.Token);
				}
				// The scanning is completed
				// Downloads the reports
				if (!string.IsNullOrWhiteSpace(_reports) && !string.IsNullOrEmpty(_reportsFolder))
				{
					if (scanResult.Progress.Stage != Stage.Aborted && scanResult.Progress.Stage != Stage.Failed)
						await GetReportsAsync();
				}

				_policyApproved = scanResult.Statistic.PolicyState != PolicyState.Rejected;
			}
			catch (IOException ex)
			{
				// Turned into a finish reason, which WaitScanFinishAsync throws to the caller.
				_finishReason = new InvalidReportsFolderException("Invalid reports folder", ex);
			}
			catch (Exception ex) when (ex.IsCanceledException())
			{
				_logger.LogDebug(ex, "The report downloading is canceled");
			}
			catch (Exception ex)
			{
				// Other failures are only logged, so the scan still counts as finished.
				_logger.LogError(ex, "Failed to download the reports");
			}
			finally
			{
				// The scan processing is completed
				_logger.LogInformation("The scan is completed at the \"{}\" stage", scanStage);
			}
		}

		/// <summary>
		/// Returns false when the server returns no scan result.
		/// </summary>
		internal static async Task<bool> isRunFromQueueAsync(ApiClientFacade apiFacade, Guid projectId, Guid scanResultId, CancellationToken cancellationToken)
		{
			return (await apiFacade.ProjectApiClient.GetScanResultAsync(projectId, scanResultId, cancellationToken))?.IsRunFromQueue ?? false;
		}

		/// <summary>
		/// Downloads into a fresh temporary folder, then moves the files into the reports folder.
		/// The temporary folder is deleted in the finally block whether or not the move succeeded.
		/// </summary>
		private async Task GetReportsAsync()
		{
			var tempDir = SystemPath.CreateRandomTempPath(true).CreateDirectory();

			try
			{
				await _apiFacade.StoreClient.DownloadReportsAsync(_project.Id, _scanResultId, tempDir, progress =>
				{
				Console.WriteLine($"Downloading the report: {ScanConsoleHelper.GetProgressStatus(progress)}");
					_logger.LogInformation($"Downloading the report: {ScanConsoleHelper.GetProgressStatus(progress)}");
				}, CancellationToken.None);

				CopyAllFiles(tempDir, _reportsFolder, _logger);
			}
			finally
			{
				tempDir.TryDelete(false);
			}
		}

		/// <summary>
		/// Moves, not copies, the top-level files of source; subfolders are ignored. A name clash
		/// gets a timestamped name, a failed move is logged and rethrown, and the list of moved
		/// files is logged once at the end through the logger parameter.
		/// </summary>
		void CopyAllFiles(string source, string destination, ILogger logger)
		{
			DirectoryInfo d = new DirectoryInfo(source);
			var buffer = new StringBuilder();
			buffer.Append("Generated reports:");
			foreach (var fi in d.GetFiles())
			{
				if (!File.Exists(fi.FullName))
				{
					_logger.LogWarning("Report file '{}' not exist", fi.FullName);
					continue;
				}

				var destinationFileName = Path.Combine(destination, fi.Name);

				if (File.Exists(destinationFileName))
				{
					_logger.LogWarning("Report file '{}' already exist. Generating new name", destinationFileName);
					var newFileName =  CreateNewFileName(fi.Name);
					destinationFileName = Path.Combine(destination, newFileName);
				}

				try
				{
					File.Move(fi.FullName, destinationFileName);
				}
				catch(Exception ex)
				{
					_logger.LogError(ex, "Cannot move report file '{}' to '{}'", fi.FullName, destinationFileName);
					throw;
				}
				buffer.Append($"{Environment.NewLine}\t{destinationFileName}");
			}
			if (logger != null)
			{
				logger.LogInformation(buffer.ToString());
			}
		}

		/// <summary>
		/// Inserts the local time before the extension: "report.html" becomes
		/// "report_yyyy_MM_dd_HH_mm_ss.html" with the current values filled in.
		/// </summary>
		private static string CreateNewFileName(string name)
		{
			const string timeMask = "yyyy_MM_dd_HH_mm_ss";
			var withoutExt = Path.GetFileNameWithoutExtension(name);
			var ext = Path.GetExtension(name);
			return $"{withoutExt}_{DateTime.Now.ToString(timeMask)}{ext}";
		}

		/// <summary>
		/// Ends the wait, cancels pending work and throws ScanRemovedException from inside the
		/// notification handler; no finish reason is set.
		/// </summary>
		private async Task OnScanRemovedAsync(ScanResultRemovedMessage msg)
		{
			if (msg.ScanResultId == _scanResultId)
			{
				_logger.LogError("Scan {0:N} is removed", _scanResultId);
				await StopAsync();

				_cancellation.Cancel();

				throw new ScanRemovedException();
			}
		}

		/// <summary>
		/// _finishReason is set before _scanFinished, so the wait loop sees the reason as soon as
		/// it exits; the cancellation stops any queue polling.
		/// </summary>
		private void OnProjectDeleted(ProjectRemovedMessage msg)
		{
			if (msg.ProjectId == _project.Id)
			{
				_logger.LogError("The \"{}\" project is deleted", _project.Name);
				_finishReason = new ProjectDeletedException();
				_scanFinished = true;
				_cancellation.Cancel();
			}
		}

		/// <summary>
		/// Removes the event subscriptions
		/// </summary>
		private async Task UnsubscribeOnNotificationsAsync()
		{
			//  Unsubscribe if the scanId is not default value
			if (_scanResultId != Guid.Empty)
			{
				// These four names mirror the scan-scoped subscriptions and are removed only when
				// a scan ID was set.
				await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ScanStarted", new HashSet<Guid> { _scanResultId });
				await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ScanProgress", new HashSet<Guid> { _scanResultId });
				await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ScanCompleted", new HashSet<Guid> { _scanResultId });
				await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ScanResultRemoved", new HashSet<Guid> { _scanResultId });
			}

			// Removed with a null filter to match its unfiltered subscription, even when no scan
			// ID exists.
			await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ProjectDeleted", null);
		}

		/// <summary>
		/// The file is deserialized only to check that it parses as SecurityPolicy[], and the raw
		/// text is what gets saved. Any failure (missing file, bad JSON, server error) is printed
		/// and rethrown as InvalidPoliciesException carrying only the message.
		/// </summary>
		private async Task SavePoliciesAsync(string path)
		{
			try
			{
				string jsn = File.ReadAllText(path);

				if (jsn != null)
				{
					ParsePolicies(jsn);

					Console.WriteLine("Saving the policies to the database");

					var model = new SecurityPoliciesModel()
					{
						SecurityPolicies = jsn,
						CheckSecurityPolicyAccordance = _projectSettings.UseSecurityPolicies
					};
					await _apiFacade.ProjectApiClient.SavePoliciesRulesAsync(_project.Id, model);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine($"Failed to parse the policy rules: " + ex.Message);
				throw new InvalidPoliciesException(ex.Message);
			}
		}

		internal static SecurityPolicy[] ParsePolicies(string jsn)
		{
			// Blank text yields null instead of a parse error, so a whitespace-only file passes
			// validation.
			return string.IsNullOrWhiteSpace(jsn) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityPolicy[]>(jsn);
		}

		/// <summary>
		/// CoreNotFound is checked first, so when both error types appear the result is 19. With
		/// neither type, including an empty list, the result is 1000.
		/// </summary>
		private int GetExitCodeByErrors(System.Collections.Generic.IReadOnlyCollection<ScanErrorModel> scanErrors)
		{
			if (scanErrors.Any(error => error.ErrorType == "CoreNotFound"))
			{
				return 19;
			}
			if (scanErrors.Any(error => error.ErrorType == "CoreCrushedError"))
			{
				return 18;
			}

			return 1000;
		}

	}
}
