using AI.Domain.API.Error;
using AI.Domain.Scan.Enums;
using AI.Domain.SettingsFile;
using AI.Enterprise.Contracts.ApiException;
using AI.Enterprise.Models.ScanResult;
using AI.Enterprise.Notifications.Messages.FileContent;
using AI.ScanAgent.Common.Exceptions;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.Processors
{
    /// <summary>
    /// The members FlowProcessor.2.cs calls: loading or creating the project, uploading its
    /// sources, the scan-finished handler and the settings update.
    /// </summary>
    internal partial class FlowProcessor
    {
        /// <summary>
        /// Loads the project and its settings; a missing project is created with the languages
        /// detected in the scan directory when createProjectIfNotExist is set.
        /// </summary>
        private async Task LoadProjectAsync(string projectName, bool createProjectIfNotExist)
        {
            try
            {
                _project = await _apiFacade.ProjectApiClient.GetProjectAsync(projectName);
            }
            catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ProjectNameNotFound)
            {
                if (!createProjectIfNotExist)
                {
                    throw new ProjectNotFoundException($"The \"{projectName}\" project is not found", ex);
                }

                _projectWasCreatedByParam = true;
                await CreateProjectInternalAsync(new AiprojSettingsFile { ProjectName = projectName });
                return;
            }

            _projectSettings = await _apiFacade.ProjectApiClient.GetProjectSettingsAsync(_project.Id);
            _logger.LogInformation("Project: {}", _project.Name);
        }

        /// <summary>
        /// Uploads the scan directory as the project's sources. The scan settings stored on the
        /// server are replaced only for a project just created from the parameters.
        /// </summary>
        private async Task RefreshSourcesAsync(bool usedAiprojSettingsFile, CancellationToken cancellationToken)
        {
            if (_scanDirectory.IsEmpty())
            {
                _logger.LogWarning("Specify the scan target");
                return;
            }

            if (!_scanDirectory.Exists())
            {
                _logger.LogError("Failed to find the scan target at the \"{}\" path", _scanDirectory);
                throw new EnvironmentExitException(2);
            }

            bool keepExistingScanSettings = !_projectWasCreatedByParam || usedAiprojSettingsFile;
            await _apiFacade.NotificationsClient.SubscribeOnMessageAsync<ProjectSourceUpdatingMessage>(
                "ProjectSourceUpdating", OnFileUploadProgressChangedAsync, new[] { _project.Id });
            try
            {
                await _apiFacade.StoreClient.UploadSourcesAsync(_project.Id, _scanDirectory, OnFileUploadingProgressChanged, keepExistingScanSettings, cancellationToken);
            }
            finally
            {
                await _apiFacade.NotificationsClient.UnsubscribeOnMessageAsync("ProjectSourceUpdating", new[] { _project.Id });
            }
        }

        /// <summary>
        /// Downloads the reports of a scan that was not aborted or failed, and records whether the
        /// security policy was met.
        /// </summary>
        private async Task OnScanFinishedHandlerAsync(ScanResultModel scanResult)
        {
            var scanStage = scanResult.Progress.Stage;

            try
            {
                if (!_reports.IsNullOrEmpty() && !_reportsFolder.IsEmpty() && scanStage != Stage.Aborted && scanStage != Stage.Failed)
                {
                    await GetReportsAsync();
                }

                _policyApproved = scanResult.Statistic.PolicyState != PolicyState.Rejected;
            }
            catch (Exception ex) when (ex.IsCanceledException())
            {
                _logger.LogDebug(ex, "The report downloading is canceled");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to download the reports");
            }
            finally
            {
                var logLevel = scanStage is Stage.Aborted or Stage.Failed ? LogLevel.Error : LogLevel.Information;
                _logger.Log(logLevel, "The scan is completed at the \"{}\" stage", scanStage);
            }
        }

        /// <summary>
        /// Creates the project from the settings file, or updates the existing one.
        /// </summary>
        public async Task UpdateProjectSettingsAsync(AiprojSettingsFile settings)
        {
            try
            {
                _project = await _apiFacade.ProjectApiClient.GetProjectAsync(settings.ProjectName);
            }
            catch (EnterpriseApiException ex) when (ex.ErrorModel.ErrorCode == ApiErrorType.ProjectNameNotFound)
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
    }
}
