using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.API.Client.Base;
using AI.Enterprise.Contracts;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;

namespace AI.Enterprise.Notifications.Client
{
    /// <param name="Url">The server's API address; the hub is at "hubs/notifications" below it.</param>
    /// <param name="ConnectionTimeout">How long ConnectAsync waits for the connection.</param>
    /// <param name="ServerTimeoutSeconds">How long the connection stays up without a message from the server.</param>
    public record ConnectionParams(string Url, TimeSpan ConnectionTimeout, int ServerTimeoutSeconds);

    /// <summary>
    /// Receives the server's notifications over SignalR. A subscription names a message and the
    /// keys (project or scan ids) it is about; the server sends "name" with the message as its
    /// argument. A lost connection calls the timeout handler.
    /// </summary>
    public class NotificationsClient
    {
        private const string HubPath = "hubs/notifications";

        private readonly ILogger _logger;
        private readonly ConnectionParams _connectionParams;
        private readonly HubConnection _connection;
        private readonly Dictionary<string, IDisposable> _handlers = new();

        public NotificationsClient(ITokenProvider tokenProvider, ILogger logger, string clientId, Func<Exception, Task> onTimeout, ConnectionParams connectionParams)
        {
            _logger = logger;
            _connectionParams = connectionParams;
            var hubUri = new Uri(ApiClientBase.GetApiUri(connectionParams.Url), $"{HubPath}?clientId={Uri.EscapeDataString(clientId)}");
            _connection = new HubConnectionBuilder()
                .WithUrl(hubUri, options => options.AccessTokenProvider = () => tokenProvider.GetAccessTokenAsync(CancellationToken.None))
                .Build();
            _connection.ServerTimeout = TimeSpan.FromSeconds(connectionParams.ServerTimeoutSeconds);
            _connection.Closed += exception => onTimeout?.Invoke(exception ?? new TimeoutException("The notification connection is closed")) ?? Task.CompletedTask;
        }

        public bool IsConnected => _connection.State == HubConnectionState.Connected;

        /// <summary>
        /// Throws TimeoutException when the connection is not made within the connection timeout.
        /// </summary>
        public async Task ConnectAsync()
        {
            using var timeout = new CancellationTokenSource(_connectionParams.ConnectionTimeout);
            try
            {
                await _connection.StartAsync(timeout.Token);
            }
            catch (Exception e) when (e is OperationCanceledException or System.Net.Http.HttpRequestException)
            {
                throw new TimeoutException($"Cannot connect to the notification service in {_connectionParams.ConnectionTimeout}", e);
            }
        }

        public Task SubscribeOnMessageAsync<T>(string name, Action<T> handler, Guid[] keys = null)
            => SubscribeOnMessageAsync<T>(name, message =>
            {
                handler(message);
                return Task.CompletedTask;
            }, keys);

        public async Task SubscribeOnMessageAsync<T>(string name, Func<T, Task> handler, Guid[] keys = null)
        {
            lock (_handlers)
            {
                _handlers.Remove(name, out var previous);
                previous?.Dispose();
                _handlers[name] = _connection.On<T>(name, async message =>
                {
                    try
                    {
                        await handler(message);
                    }
                    catch (Exception e)
                    {
                        _logger?.LogError(e, "The {} notification handler failed", name);
                    }
                });
            }

            await _connection.InvokeAsync("Subscribe", name, keys ?? Array.Empty<Guid>());
        }

        public async Task UnsubscribeOnMessageAsync(string name, Guid[] keys = null)
        {
            lock (_handlers)
            {
                if (_handlers.Remove(name, out var handler))
                    handler.Dispose();
            }

            if (IsConnected)
                await _connection.InvokeAsync("Unsubscribe", name, keys ?? Array.Empty<Guid>());
        }
    }
}
