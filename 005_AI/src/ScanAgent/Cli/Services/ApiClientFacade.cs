/*
 * Holds the server API clients used by the scan client, together with one token provider that all
 * of them share. Initialize creates the projects, scan scheduler, VCS content, file store, update
 * and license clients against settings.ApiUrl, and InitializeNotifications creates the
 * notifications client. One of these two methods has to run before the clients or
 * RefreshTokenAsync are used. The token provider is created by whichever of the two runs first and
 * then reused, so later calls with other settings keep the first provider.
 */
using AI.Enterprise.API.Client;
using AI.Enterprise.API.Client.Authorization;
using AI.Enterprise.API.Client.Base;
using AI.Enterprise.API.Client.FilesStore;
using AI.Enterprise.API.Client.ScanScheduler;
using AI.Enterprise.Contracts.Clients;
using AI.Enterprise.Contracts.Clients.License;
using AI.Enterprise.Contracts.Providers;
using AI.Enterprise.Notifications.Client;
using AI.Enterprise.Security.Jwt;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Options;
using Microsoft.Extensions.Logging;
using Utilities.Common.Compression;

namespace AI.ScanAgent.Cli.Services;

internal class ApiClientFacade
{
    private readonly ILogger<ApiClientFacade> _logger;
    /// <summary>
    /// Guards the creation of the shared token provider.
    /// </summary>
    private readonly object _lockObject = new();
    private ITokenProvider? _tokenProvider;
    internal IProjectsApiClient ProjectApiClient;
    internal IScanSchedulerApiClient ScanApiClient;
    internal NotificationsClient NotificationsClient;
    internal IVcsContentClient VcsContentClient;
    internal IEnterpriseLicenseApiClient EnterpriseLicenseApiClient;
    internal IStoreClient StoreClient;
    internal IEnterpriseUpdateApiClient UpdateClient;

    public ApiClientFacade(ILogger<ApiClientFacade> logger)
    {
        _logger = logger;
    }

    public void Initialize(ITokenReader tokenReader, ICompressor compressor, ServerConnectSettings settings)
    {
        InitializeTokenProvider(tokenReader, settings);
        ProjectApiClient = new ProjectsApiClient(_tokenProvider!, _logger, settings.ApiUrl);
        ScanApiClient = new ScanSchedulerApiClient(_tokenProvider!, _logger, settings.ApiUrl);
        VcsContentClient = new VcsContentClient(_tokenProvider!, _logger, settings.ApiUrl);
        StoreClient = new StoreClient(_tokenProvider!, compressor, _logger, settings.ApiUrl);
        UpdateClient = new UpdateApiClient(_tokenProvider!, compressor, _logger, settings.ApiUrl);
        EnterpriseLicenseApiClient = new EnterpriseLicenseApiClient(_tokenProvider!, compressor, _logger, settings.ApiUrl);
    }

    public void InitializeNotifications(
        ITokenReader tokenReader,
        ServerConnectSettings settings,
        Func<Exception, Task> notificationsTimeoutEventHandler)
    {
        InitializeTokenProvider(tokenReader, settings);
        
        // Notifications use the same API URL with a 10-second connection timeout.
        var connectionParams = new ConnectionParams(
            settings.ApiUrl,
            ConnectionTimeout: TimeSpan.FromSeconds(10));

        // Each call creates a new client with a fresh GUID string and replaces the previous one;
        // the caller's handler is passed through to it unchanged.
        NotificationsClient = new NotificationsClient(
            _tokenProvider!,
            _logger,
            Guid.NewGuid().ToString(),
            notificationsTimeoutEventHandler,
            connectionParams);
    }

    private void InitializeTokenProvider(ITokenReader tokenReader, ServerConnectSettings settings)
    {
        if (_tokenProvider is null)
        {
            lock (_lockObject)
            {
                _tokenProvider = new TokenProviderByAccessToken(tokenReader, _logger, settings.ApiUrl,
                    settings.AccessToken);
            }
        }
    }

    /// <summary>
    /// Requesting an access token from the provider checks that one can be obtained. Success gives
    /// ErrorCode.NoError, and any exception, whatever its cause, is reduced to
    /// ErrorCode.NoAccessToServer, which StartProcessAsync returns as the exit code.
    /// </summary>
    public async Task<int> RefreshTokenAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            await _tokenProvider.GetAccessTokenAsync(cancellationToken);
            return ErrorCode.NoError;
        }
        catch
        {
            return ErrorCode.NoAccessToServer;
        }
    }
}
