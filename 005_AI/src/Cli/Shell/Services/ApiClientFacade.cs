/*
 * Holds the server API clients and one token provider that all of them share. Initialize creates
 * the REST clients against EnterpriseApiUri, and InitializeNotifications creates the notification
 * client with a 10-second wait timeout. Whichever of the two runs first creates the token
 * provider, and later calls reuse it with its original settings. RefreshTokenAsync needs one of
 * them to have run first, because otherwise the provider is null and the call throws
 * NullReferenceException.
 */
using AI.Enterprise.API.Client;
using AI.Enterprise.API.Client.Authorization;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using License.Common;
using AI.Cli.Shell.Helpers;
using AI.Common;
using AI.Common.Exceptions;
using AI.Common.Options;
using AI.Enterprise.API.Client.Base;
using AI.Enterprise.API.Client.Contracts;
using AI.Enterprise.API.Client.ScanScheduler;
using AI.Enterprise.Contracts;
using AI.Enterprise.Contracts.Exceptions;
using AI.Enterprise.Contracts.License;
using AI.Enterprise.Notifications.Client;
using AI.Enterprise.Security.Jwt;
using Messages;
using Newtonsoft.Json;

namespace AI.Cli.Shell.Services
{
    internal class ApiClientFacade
    {
        private readonly ILogger<ApiClientFacade> _logger;

        /// <summary>
        /// Created on the first initialize call and reused afterwards, so settings passed to later
        /// calls do not replace the access token or URI.
        /// </summary>
        private ITokenProvider _tokenProvider;
        private readonly object _lockObject = new();
        /// <summary>
        /// These client fields stay null until Initialize or InitializeNotifications assigns them.
        /// </summary>
        internal IProjectsApiClient ProjectApiClient;
        internal IScanSchedulerApiClient ScanApiClient;
        internal NotificationsClient NotificationsClient;
        internal IFileContentClient FileContentClient;
        internal IEnterpriseLicenseApiClient EnterpriseLicenseApiClient;
        internal IStoreClient StoreClient;
        internal UpdateApiClient UpdateClient;

        public ApiClientFacade(ILogger<ApiClientFacade> logger)
        {
            _logger = logger;
        }

        public void Initialize(ITokenReader tokenReader, ServerConnectSettings settings)
        {
            InitializeTokenProvider(tokenReader, settings);
            ProjectApiClient = new ProjectsApiClient(_tokenProvider, _logger, settings.EnterpriseApiUri);
            ScanApiClient = new ScanSchedulerApiClient(_tokenProvider, _logger, settings.EnterpriseApiUri);
            FileContentClient = new FileContentClient(_tokenProvider, _logger, settings.EnterpriseApiUri);
            StoreClient = new StoreClient(_tokenProvider, _logger, settings.EnterpriseApiUri);
            UpdateClient = new UpdateApiClient(_tokenProvider, _logger, settings.EnterpriseApiUri);
            EnterpriseLicenseApiClient = new EnterpriseLicenseApiClient(_tokenProvider, _logger, settings.EnterpriseApiUri);
        }

        public void InitializeNotifications(ITokenReader tokenReader, ServerConnectSettings settings, Func<Exception, Task> notificationsTimeoutEventHandler)
        {
            InitializeTokenProvider(tokenReader, settings);
            var connectionParams = new ConnectionParams(settings.EnterpriseApiUri,waitTimeout: TimeSpan.FromSeconds(10));
            // Each call generates a new random GUID string as the client identifier and replaces
            // any earlier NotificationsClient.
            NotificationsClient = new NotificationsClient(_tokenProvider, _logger, Guid.NewGuid().ToString(), notificationsTimeoutEventHandler, connectionParams);
        }

        /// <summary>
        /// Only the first call constructs the provider; later calls leave it untouched whatever
        /// settings they pass.
        /// </summary>
        private void InitializeTokenProvider(ITokenReader tokenReader, ServerConnectSettings settings)
        {
            if (_tokenProvider == null)
            {
                lock (_lockObject)
                {
                    _tokenProvider = new TokenProviderByAccessToken(
                        tokenReader,
                        _logger,
                        settings.EnterpriseApiUri,
                        settings.AccessToken);
                }
            }
        }

        /// <summary>
        /// This delegates to the shared provider with false as the first argument; it throws if no
        /// initialize method has run.
        /// </summary>
        public Task RefreshTokenAsync(CancellationToken cancellationToken = default)
        {
            return _tokenProvider.RefreshTokenAsync(false, cancellationToken);
        }
    }
}
