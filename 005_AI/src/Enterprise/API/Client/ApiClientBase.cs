using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.API.Error;
using AI.Enterprise.Contracts.ApiException;
using AI.Enterprise.Contracts;
using Messages.Exceptions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AI.Enterprise.API.Client.Base
{
    /// <summary>
    /// HTTP with JSON to the server's API address, each call with the bearer token of the token
    /// provider. A failed call throws EnterpriseApiException with the error the server answered.
    /// </summary>
    public abstract class ApiClientBase
    {
        /// <summary>
        /// Enums go as names in both directions; error bodies are read with the same settings.
        /// </summary>
        internal static readonly JsonSerializerSettings JsonSettings = new() { Converters = { new StringEnumConverter() } };

        private readonly ITokenProvider _tokenProvider;
        protected readonly ILogger Logger;
        protected readonly HttpClient HttpClient;

        protected ApiClientBase(ITokenProvider tokenProvider, ILogger logger, string apiUrl)
        {
            _tokenProvider = tokenProvider;
            Logger = logger;
            // BaseAddress ends in '/', so relative paths like "api/projects" are appended rather
            // than replacing the last segment.
            HttpClient = new HttpClient { BaseAddress = GetApiUri(apiUrl) };
        }

        /// <summary>
        /// The API address as an absolute http or https URI ending in '/'.
        /// </summary>
        internal static Uri GetApiUri(string apiUrl)
        {
            if (!Uri.TryCreate(apiUrl, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                throw new InvalidServerUriException();

            return new Uri(uri.AbsoluteUri.TrimEnd('/') + "/");
        }

        protected async Task<T> GetAsync<T>(string path, CancellationToken cancellationToken)
            => Deserialize<T>(await SendAsync(HttpMethod.Get, path, null, cancellationToken));

        protected async Task<T> PostAsync<T>(string path, object body, CancellationToken cancellationToken)
            => Deserialize<T>(await SendAsync(HttpMethod.Post, path, ToContent(body), cancellationToken));

        protected Task PutAsync(string path, object body, CancellationToken cancellationToken)
            => SendAsync(HttpMethod.Put, path, ToContent(body), cancellationToken);

        protected async Task<string> SendAsync(HttpMethod method, string path, HttpContent content, CancellationToken cancellationToken)
        {
            // Disposing the response after the body is read frees the connection that
            // ResponseHeadersRead keeps open.
            using var response = await SendRawAsync(method, path, content, cancellationToken);
            return await response.Content.ReadAsStringAsync(cancellationToken);
        }

        protected async Task<HttpResponseMessage> SendRawAsync(HttpMethod method, string path, HttpContent content, CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(method, path) { Content = content };
            // Fetched for each request, so a token reloaded after expiry takes effect at once.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await _tokenProvider.GetAccessTokenAsync(cancellationToken));
            Logger?.LogTrace("{} {}", method, path);

            // Returns once the headers arrive; callers read or stream the body themselves.
            var response = await HttpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            if (response.IsSuccessStatusCode)
                return response;

            // The failed response is disposed once its body has been read into the exception.
            using (response)
                throw await ToExceptionAsync(response, cancellationToken);
        }

        internal static async Task<Exception> ToExceptionAsync(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            var text = await response.Content.ReadAsStringAsync(cancellationToken);
            ErrorModel error = null;
            try
            {
                // A body that fails to parse leaves error null and falls through to the fallbacks
                // below.
                error = JsonConvert.DeserializeObject<ErrorModel>(text, JsonSettings);
            }
            catch (JsonException)
            {
            }

            // A 401 without a readable error body becomes UnauthorizedAccessException carrying the
            // raw text.
            if (response.StatusCode == HttpStatusCode.Unauthorized && error == null)
                return new UnauthorizedAccessException(text);

            // The fallback message is the status code and reason, for example "500 Internal Server
            // Error".
            return new EnterpriseApiException(error ?? new ErrorModel { ErrorCode = ApiErrorType.Unknown, Message = $"{(int)response.StatusCode} {response.ReasonPhrase}" });
        }

        internal static StringContent ToContent(object body)
            => new(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");

        private static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json, JsonSettings);
    }
}
