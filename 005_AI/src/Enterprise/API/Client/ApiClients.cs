using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.API.Client.Base;
using AI.Enterprise.Contracts;
using AI.Enterprise.Contracts.Clients;
using AI.Enterprise.Contracts.Clients.License;
using AI.Enterprise.Mailing.Contracts;
using AI.Enterprise.Models.License;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.Report;
using AI.Enterprise.Models.Scan.Error;
using AI.Enterprise.Models.ScanResult;
using AI.Enterprise.Models.ScanSettings;
using AI.Enterprise.Models.Tags;
using Messages.DataContracts;
using Microsoft.Extensions.Logging;
using Utilities.Common.Compression;

namespace AI.Enterprise.API.Client
{
    /// <summary>
    /// Each method sends one request; failures surface as EnterpriseApiException from the base
    /// class.
    /// </summary>
    public class ProjectsApiClient : ApiClientBase, IProjectsApiClient
    {
        public ProjectsApiClient(ITokenProvider tokenProvider, ILogger logger, string apiUrl) : base(tokenProvider, logger, apiUrl) { }

        public Task<ProjectModel> GetProjectAsync(string projectName, CancellationToken cancellationToken = default)
            => GetAsync<ProjectModel>($"api/projects/name/{Uri.EscapeDataString(projectName ?? string.Empty)}", cancellationToken);

        public Task<ProjectModel> GetProjectAsync(Guid projectId, CancellationToken cancellationToken = default)
            => GetAsync<ProjectModel>($"api/projects/{projectId}", cancellationToken);

        public Task<ProjectSettingsModel> GetProjectSettingsAsync(Guid projectId, CancellationToken cancellationToken = default)
            => GetAsync<ProjectSettingsModel>($"api/projects/{projectId}/settings", cancellationToken);

        public Task<Guid> CreateProjectWithExtendedSettingsAsync(ExtendedProjectSettingsModel settings, CancellationToken cancellationToken = default)
            => PostAsync<Guid>("api/projects", settings, cancellationToken);

        public Task UpdateProjectSettingsWithExtendedModelAsync(Guid projectId, ExtendedProjectSettingsModel settings, CancellationToken cancellationToken = default)
            => PutAsync($"api/projects/{projectId}/settings", settings, cancellationToken);

        public Task SaveAnalysisRulesAsync(Guid projectId, AnalysisRulesModel rules, CancellationToken cancellationToken = default)
            => PutAsync($"api/projects/{projectId}/analysisRules", rules, cancellationToken);

        public Task<SecurityPoliciesModel> GetPoliciesRulesAsync(Guid projectId, CancellationToken cancellationToken = default)
            => GetAsync<SecurityPoliciesModel>($"api/projects/{projectId}/policies", cancellationToken);

        public Task SavePoliciesRulesAsync(Guid projectId, SecurityPoliciesModel policies, CancellationToken cancellationToken = default)
            => PutAsync($"api/projects/{projectId}/policies", policies, cancellationToken);

        public Task UpdateProjectTagsAsync(Guid projectId, IReadOnlyCollection<TagModel> tags, CancellationToken cancellationToken = default)
            => PutAsync($"api/projects/{projectId}/tags", tags, cancellationToken);

        public Task<MailProfileModel> GetMailProfileByNameAsync(string profileName, CancellationToken cancellationToken = default)
            => GetAsync<MailProfileModel>($"api/mailProfiles/name/{Uri.EscapeDataString(profileName)}", cancellationToken);

        public Task<ScanResultModel> GetScanResultAsync(Guid projectId, Guid scanResultId, CancellationToken cancellationToken = default)
            => GetAsync<ScanResultModel>($"api/projects/{projectId}/scanResults/{scanResultId}", cancellationToken);

        public Task<IReadOnlyCollection<ScanResultModel>> GetScanResultsAsync(Guid projectId, CancellationToken cancellationToken = default)
            => GetAsync<IReadOnlyCollection<ScanResultModel>>($"api/projects/{projectId}/scanResults", cancellationToken);

        public Task<IReadOnlyCollection<ScanErrorModel>> GetScanErrorsAsync(Guid projectId, Guid scanResultId, CancellationToken cancellationToken = default)
            => GetAsync<IReadOnlyCollection<ScanErrorModel>>($"api/projects/{projectId}/scanResults/{scanResultId}/errors", cancellationToken);

        public Task<ReportTemplateModel> GetReportTemplateByTypeAsync(string locale, ReportType reportType, CancellationToken cancellationToken = default)
            => GetAsync<ReportTemplateModel>($"api/reportTemplates/{locale}/type/{reportType}", cancellationToken);

        public Task<ReportTemplateModel> GetUserReportTemplateAsync(string locale, string templateName, CancellationToken cancellationToken = default)
            => GetAsync<ReportTemplateModel>($"api/reportTemplates/{locale}/name/{Uri.EscapeDataString(templateName)}", cancellationToken);
    }

    public class ScanSettingsApiClient : ApiClientBase, IScanSettingsApiClient
    {
        public ScanSettingsApiClient(ITokenProvider tokenProvider, ILogger logger, string apiUrl) : base(tokenProvider, logger, apiUrl) { }

        public Task<ScanSettingsModel> GetScanSettingsAsync(Guid projectSettingsId, CancellationToken cancellationToken = default)
            => GetAsync<ScanSettingsModel>($"api/scanSettings/{projectSettingsId}", cancellationToken);
    }

    public class VcsContentClient : ApiClientBase, IVcsContentClient
    {
        public VcsContentClient(ITokenProvider tokenProvider, ILogger logger, string apiUrl) : base(tokenProvider, logger, apiUrl) { }
    }

    /// <summary>
    /// Asks whether a client version may connect, within the time limit of InvokeOptions.
    /// </summary>
    public class UpdateApiClient : ApiClientBase, IEnterpriseUpdateApiClient
    {
        public UpdateApiClient(ITokenProvider tokenProvider, ICompressor compressor, ILogger logger, string apiUrl) : base(tokenProvider, logger, apiUrl) { }

        public async Task<bool> IsVersionAllowedAsync(string clientType, string version, InvokeOptions options, CancellationToken cancellationToken)
        {
            // A linked source cancels on the caller's token or after options.Timeout, whichever
            // comes first.
            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // With the default InvokeOptions, this is 100 seconds.
            timeout.CancelAfter(options.Timeout);
            // Awaited inside the method so the linked source stays alive until the request ends.
            return await GetAsync<bool>($"api/update/isVersionAllowed?clientType={Uri.EscapeDataString(clientType)}&version={Uri.EscapeDataString(version ?? string.Empty)}", timeout.Token);
        }
    }

    public class EnterpriseLicenseApiClient : ApiClientBase, IEnterpriseLicenseApiClient
    {
        public EnterpriseLicenseApiClient(ITokenProvider tokenProvider, ICompressor compressor, ILogger logger, string apiUrl) : base(tokenProvider, logger, apiUrl) { }

        public Task<EnterpriseLicenseModel> GetLicenseDataAsync(CancellationToken cancellationToken = default)
            => GetAsync<EnterpriseLicenseModel>("api/license", cancellationToken);
    }
}

namespace AI.Enterprise.API.Client.ScanScheduler
{
    using AI.Domain.Scan.Enums;
    using AI.Enterprise.Models.ScanScheduler;

    /// <summary>
    /// Reads the scan queue and the agents, and queues new scans.
    /// </summary>
    public class ScanSchedulerApiClient : ApiClientBase, IScanSchedulerApiClient
    {
        public ScanSchedulerApiClient(ITokenProvider tokenProvider, ILogger logger, string apiUrl) : base(tokenProvider, logger, apiUrl) { }

        public async Task<IEnumerable<ScanQueueModel>> GetScanQueueAsync(CancellationToken cancellationToken = default)
            => await GetAsync<ScanQueueModel[]>("api/scanQueue", cancellationToken);

        public async Task<IEnumerable<ScanAgentModel>> GetAllAgentsAsync(CancellationToken cancellationToken = default)
            => await GetAsync<ScanAgentModel[]>("api/scanAgents", cancellationToken);

        public Task<Guid> StartScanAsync(Guid projectId, ScanType scanType, IReadOnlyCollection<KeyValuePair<string, string>> parameters, CancellationToken cancellationToken = default)
            => PostAsync<Guid>("api/scans", new StartScanModel { ProjectId = projectId, ScanType = scanType, Parameters = parameters }, cancellationToken);
    }

    /// <summary>
    /// The request body of StartScanAsync; property names go as written and enums go as names.
    /// </summary>
    public class StartScanModel
    {
        public Guid ProjectId { get; set; }
        public ScanType ScanType { get; set; }
        /// <summary>
        /// Serialised as a list of Key/Value objects, so the same key may appear more than once.
        /// </summary>
        public IReadOnlyCollection<KeyValuePair<string, string>> Parameters { get; set; }
    }
}
