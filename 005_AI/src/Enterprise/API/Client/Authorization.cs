using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.API.Client.Base;
using AI.Enterprise.Contracts;
using AI.Enterprise.Contracts.ApiException;
using AI.Enterprise.Security.Jwt;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace AI.Enterprise.API.Client.Authorization
{
    /// <summary>
    /// Exchanges the agent's access token for a bearer token at the server's auth endpoint.
    /// </summary>
    public class TokenProviderByAccessToken : ITokenProvider
    {
        private readonly ITokenReader _tokenReader;
        private readonly ILogger _logger;
        private readonly string _accessToken;
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Serialises token checks, so concurrent callers cause one reload, not several.
        /// </summary>
        private readonly SemaphoreSlim _lock = new(1, 1);
        private string _token;

        public TokenProviderByAccessToken(ITokenReader tokenReader, ILogger logger, string apiUrl, string accessToken)
        {
            _tokenReader = tokenReader;
            _logger = logger;
            _accessToken = accessToken;
            // Its own HttpClient, because this call sends Access-Token instead of a bearer token.
            _httpClient = new HttpClient { BaseAddress = ApiClientBase.GetApiUri(apiUrl) };
        }

        /// <summary>
        /// Takes no lock itself; GetAccessTokenAsync calls it while holding _lock, which is not
        /// reentrant, so calling back into GetAccessTokenAsync from here would deadlock.
        /// </summary>
        public async Task ReloadTokenAsync(CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, "api/auth/accessToken");
            request.Headers.Add("Access-Token", _accessToken ?? string.Empty);

            using var response = await _httpClient.SendAsync(request, cancellationToken);
            // 401 and 403 get their own exceptions before the generic error mapping.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                throw new AiAuthenticationException("The access token is not accepted");

            if (response.StatusCode == HttpStatusCode.Forbidden)
                throw new AiAgentLicenseException("The server licence does not allow the agent");

            if (!response.IsSuccessStatusCode)
                throw await ApiClientBase.ToExceptionAsync(response, cancellationToken);

            // The answer is a JSON string, so deserialising it strips the quotes.
            var token = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync(cancellationToken));
            // Read before _token is set: if ReadToken throws, the previous token stays.
            _tokenReader.ReadToken(token);
            _token = token;
            _logger?.LogDebug("The bearer token is loaded");
        }

        public async Task<string> GetAccessTokenAsync(CancellationToken cancellationToken)
        {
            await _lock.WaitAsync(cancellationToken);
            try
            {
                // Checked under the lock, so callers waiting behind a reload get the new token
                // without another request.
                if (_token == null || _tokenReader.IsExpired(_token))
                    await ReloadTokenAsync(cancellationToken);

                return _token;
            }
            finally
            {
                _lock.Release();
            }
        }
    }
}
