using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Common.PathUtils;
using AI.Domain.API.Error;
using AI.Domain.Scan.Enums;
using AI.Enterprise.BlackBox.Contracts;
using AI.Enterprise.Mailing.Contracts;
using AI.Enterprise.Models.License;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.Report;
using AI.Enterprise.Models.Scan.Error;
using AI.Enterprise.Models.ScanResult;
using AI.Enterprise.Models.ScanScheduler;
using AI.Enterprise.Models.ScanSettings;
using AI.Enterprise.Models.Tags;
using Messages.DataContracts;

namespace AI.Enterprise.Contracts
{
    /// <summary>
    /// The server refused the access token.
    /// </summary>
    public class AiAuthenticationException : Exception
    {
        public AiAuthenticationException(string message) : base(message) { }
    }

    /// <summary>
    /// The server has no licence that lets an agent in.
    /// </summary>
    public class AiAgentLicenseException : Exception
    {
        public AiAgentLicenseException(string message) : base(message) { }
    }

    /// <summary>
    /// Per-call options; DefaultOptions is shared, and the init-only setter keeps it unchanged.
    /// </summary>
    public class InvokeOptions
    {
        public static readonly InvokeOptions DefaultOptions = new();

        /// <summary>
        /// 100 seconds, the same as HttpClient's own default timeout.
        /// </summary>
        public TimeSpan Timeout { get; init; } = TimeSpan.FromSeconds(100);
    }
}

namespace AI.Enterprise.Contracts.ApiException
{
    /// <summary>
    /// The JSON error body the server sends with a failed call.
    /// </summary>
    public class ErrorModel
    {
        /// <summary>
        /// A code name this enum lacks fails deserialisation; ToExceptionAsync then falls back to
        /// Unknown with the HTTP status.
        /// </summary>
        public ApiErrorType ErrorCode { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Starts empty, so a body without details still gives a non-null dictionary.
        /// </summary>
        public Dictionary<string, string> Details { get; set; } = new();
    }

    /// <summary>
    /// A call the server answered with an error.
    /// </summary>
    public class EnterpriseApiException : Exception
    {
        /// <summary>
        /// With no message, the exception text is the code's name, for example "ProjectNotFound".
        /// </summary>
        public EnterpriseApiException(ErrorModel errorModel) : base(errorModel.Message ?? errorModel.ErrorCode.ToString())
        {
            ErrorModel = errorModel;
        }

        public ErrorModel ErrorModel { get; }
    }
}

namespace AI.Enterprise.Contracts
{
    /// <summary>
    /// Supplies the bearer token that ApiClientBase puts on every request.
    /// </summary>
    public interface ITokenProvider
    {
        /// <summary>
        /// Exchanges the access token for a new bearer token.
        /// </summary>
        Task ReloadTokenAsync(CancellationToken cancellationToken);

        /// <summary>
        /// The bearer token, loaded again when it has expired.
        /// </summary>
        Task<string> GetAccessTokenAsync(CancellationToken cancellationToken);
    }
}

namespace AI.Enterprise.Contracts.Clients
{
    public interface IProjectsApiClient
    {
        Task<ProjectModel> GetProjectAsync(string projectName, CancellationToken cancellationToken = default);
        Task<ProjectModel> GetProjectAsync(Guid projectId, CancellationToken cancellationToken = default);
        Task<ProjectSettingsModel> GetProjectSettingsAsync(Guid projectId, CancellationToken cancellationToken = default);
        Task<Guid> CreateProjectWithExtendedSettingsAsync(ExtendedProjectSettingsModel settings, CancellationToken cancellationToken = default);
        Task UpdateProjectSettingsWithExtendedModelAsync(Guid projectId, ExtendedProjectSettingsModel settings, CancellationToken cancellationToken = default);
        Task SaveAnalysisRulesAsync(Guid projectId, AnalysisRulesModel rules, CancellationToken cancellationToken = default);
        Task<SecurityPoliciesModel> GetPoliciesRulesAsync(Guid projectId, CancellationToken cancellationToken = default);
        Task SavePoliciesRulesAsync(Guid projectId, SecurityPoliciesModel policies, CancellationToken cancellationToken = default);
        Task UpdateProjectTagsAsync(Guid projectId, IReadOnlyCollection<TagModel> tags, CancellationToken cancellationToken = default);
        Task<MailProfileModel> GetMailProfileByNameAsync(string profileName, CancellationToken cancellationToken = default);
        Task<ScanResultModel> GetScanResultAsync(Guid projectId, Guid scanResultId, CancellationToken cancellationToken = default);
        Task<IReadOnlyCollection<ScanResultModel>> GetScanResultsAsync(Guid projectId, CancellationToken cancellationToken = default);
        Task<IReadOnlyCollection<ScanErrorModel>> GetScanErrorsAsync(Guid projectId, Guid scanResultId, CancellationToken cancellationToken = default);
        Task<ReportTemplateModel> GetReportTemplateByTypeAsync(string locale, ReportType reportType, CancellationToken cancellationToken = default);
        Task<ReportTemplateModel> GetUserReportTemplateAsync(string locale, string templateName, CancellationToken cancellationToken = default);
    }

    public interface IScanSchedulerApiClient
    {
        Task<IEnumerable<ScanQueueModel>> GetScanQueueAsync(CancellationToken cancellationToken = default);
        Task<IEnumerable<ScanAgentModel>> GetAllAgentsAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// The parameters go in the request body as key-value pairs, and the answer is read as a
        /// Guid.
        /// </summary>
        Task<Guid> StartScanAsync(Guid projectId, ScanType scanType, IReadOnlyCollection<KeyValuePair<string, string>> parameters, CancellationToken cancellationToken = default);
    }

    public interface IScanSettingsApiClient
    {
        /// <summary>
        /// Keyed by the project settings id, not the project id.
        /// </summary>
        Task<ScanSettingsModel> GetScanSettingsAsync(Guid projectSettingsId, CancellationToken cancellationToken = default);
    }

    public interface IStoreClient
    {
        /// <summary>
        /// Packs the folder and uploads it as the project's sources.
        /// </summary>
        Task UploadSourcesAsync(Guid projectId, SystemPath sourcesFolder, Action<int> progress, bool keepExistingScanSettings, CancellationToken cancellationToken);

        /// <summary>
        /// Asks for the reports of a finished scan, named by the "--report" parameters as a scan
        /// is started with.
        /// </summary>
        Task CreateReportsAsync(Guid projectId, Guid scanResultId, IReadOnlyCollection<KeyValuePair<string, string>> parameters, CancellationToken cancellationToken);

        /// <summary>
        /// Downloads the reports of a scan and unpacks them into the folder.
        /// </summary>
        Task DownloadReportsAsync(Guid projectId, Guid scanResultId, SystemPath destinationFolder, Action<int> progress, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Sources from a version control system; the agent uploads local sources instead.
    /// </summary>
    public interface IVcsContentClient
    {
    }

    /// <summary>
    /// clientType and version travel as query parameters; the timeout comes from InvokeOptions.
    /// </summary>
    public interface IEnterpriseUpdateApiClient
    {
        Task<bool> IsVersionAllowedAsync(string clientType, string version, InvokeOptions options, CancellationToken cancellationToken);
    }
}

namespace AI.Enterprise.Contracts.Clients.License
{
    public interface IEnterpriseLicenseApiClient
    {
        Task<EnterpriseLicenseModel> GetLicenseDataAsync(CancellationToken cancellationToken = default);
    }
}
