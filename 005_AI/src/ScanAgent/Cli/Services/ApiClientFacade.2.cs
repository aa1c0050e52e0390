/*
 * Holds the server API clients the agent uses, all sharing one token provider. Initialize creates
 * the token provider from the connection settings and builds each REST client against
 * settings.ApiUrl; InitializeNotifications builds the notifications client over the same provider.
 * RefreshTokenAsync reloads the token and turns authentication, license and HTTP failures into
 * agent exit codes. One of the initializers must have run before RefreshTokenAsync, since it calls
 * through _tokenProvider.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.API.Client;
using AI.Enterprise.API.Client.Authorization;
using AI.Enterprise.API.Client.FilesStore;
using AI.Enterprise.API.Client.ScanScheduler;
using AI.Enterprise.Contracts;
using AI.Enterprise.Contracts.Clients;
using AI.Enterprise.Contracts.Clients.License;
using AI.Enterprise.Notifications.Client;
using AI.Enterprise.Security.Jwt;
using AI.ScanAgent.Common;
using AI.ScanAgent.Common.Options;
using Microsoft.Extensions.Logging;
using Utilities.Common.Compression;

namespace AI.ScanAgent.Cli.Services
{
    internal class ApiClientFacade
    {
        /// <summary>
        /// These clients stay null until Initialize runs; NotificationsClient stays null until
        /// InitializeNotifications runs.
        /// </summary>
        internal IProjectsApiClient ProjectApiClient;
        internal IScanSchedulerApiClient ScanApiClient;
        internal NotificationsClient NotificationsClient;
        internal IVcsContentClient VcsContentClient;
        internal IEnterpriseLicenseApiClient EnterpriseLicenseApiClient;
        internal IStoreClient StoreClient;
        internal IEnterpriseUpdateApiClient UpdateClient;
        internal IScanSettingsApiClient ScanSettingsApiClient;

        private readonly object _lockObject = new object();
        private readonly ILogger<ApiClientFacade> _logger;
        /// <summary>
        /// Created by whichever initializer runs first. Later calls reuse it, so settings passed to
        /// a second initializer do not replace the URL or token it was built with.
        /// </summary>
        private ITokenProvider _tokenProvider;

        public ApiClientFacade(ILogger<ApiClientFacade> logger)
        {
            _logger = logger;
        }

        public void Initialize(ITokenReader tokenReader, ICompressor compressor, ServerConnectSettings settings)
        {
            InitializeTokenProvider(tokenReader, settings);

            ProjectApiClient = new ProjectsApiClient(_tokenProvider, _logger, settings.ApiUrl);
            ScanApiClient = new ScanSchedulerApiClient(_tokenProvider, _logger, settings.ApiUrl);
            VcsContentClient = new VcsContentClient(_tokenProvider, _logger, settings.ApiUrl);
            StoreClient = new StoreClient(_tokenProvider, compressor, _logger, settings.ApiUrl);
            UpdateClient = new UpdateApiClient(_tokenProvider, compressor, _logger, settings.ApiUrl);
            EnterpriseLicenseApiClient = new EnterpriseLicenseApiClient(_tokenProvider, compressor, _logger, settings.ApiUrl);
            ScanSettingsApiClient = new ScanSettingsApiClient(_tokenProvider, _logger, settings.ApiUrl);
        }

        public void InitializeNotifications(ITokenReader tokenReader, ServerConnectSettings settings, Func<Exception, Task> notificationsTimeoutEventHandler)
        {
            InitializeTokenProvider(tokenReader, settings);

            // Each call builds a new notifications client and passes it a freshly generated Guid
            // string.
            var connectionParams = new ConnectionParams(settings.ApiUrl, TimeSpan.FromSeconds(10), 90);
            NotificationsClient = new NotificationsClient(_tokenProvider, _logger, Guid.NewGuid().ToString(), notificationsTimeoutEventHandler, connectionParams);
        }

        private void InitializeTokenProvider(ITokenReader tokenReader, ServerConnectSettings settings)
        {
            // The provider is created only when none exists, which is what lets both initializers
            // share one instance.
            if (_tokenProvider == null)
            {
                lock (_lockObject)
                {
                    _tokenProvider =
                        new TokenProviderByAccessToken(tokenReader, _logger, settings.ApiUrl, settings.AccessToken);
                }
            }
        }

        public async Task<int> RefreshTokenAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                // Exception types not caught below propagate to the caller; in StartProcessAsync
                // they reach its catch blocks.
                await _tokenProvider.ReloadTokenAsync(cancellationToken);
                return (int)AI_SCANAGENT_EXIT_CODE.COMMON_OK;
            }
            catch (AiAuthenticationException ex)
            {
                _logger.LogError(ex, "AiAuthenticationException AccessTokenProvider.RefreshLicenseTokenAsync");
                return (int)AI_SCANAGENT_EXIT_CODE.COMMON_SERVER_AUTHENTICATION_ERROR_401;
            }
            catch (AiAgentLicenseException ex)
            {
                _logger.LogError(ex, "AiAgentLicenseException AccessTokenProvider.RefreshLicenseTokenAsync");
                return (int)AI_SCANAGENT_EXIT_CODE.COMMON_FAILED_TO_GET_LICENSE;
            }
            catch (HttpRequestException ex)
            {
                _logger.LogError(ex, "HttpRequestException AccessTokenProvider.RefreshLicenseTokenAsync");
                return (int)AI_SCANAGENT_EXIT_CODE.COMMON_AGENT_FAILED_TO_CONNECT_TO_SERVER;
            }
        }
    }
}
