/*
 * Validates a server URL and access token, then stores them under the "ServerConnectSettings" key
 * of the user configuration while keeping every other key already there. The flow runs through
 * IConfigProvider: read the user JSON, replace that one section, and write it back indented.
 */
using AI.ScanAgent.Cli.Providers.Interfaces;
using AI.ScanAgent.Common.Options;
using Microsoft.Extensions.Logging;
using Messages.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System;

namespace AI.ScanAgent.Cli.Providers.Services;

public class ConnectionSettingsSetter : IConnectionSettingsSetter
{
    private readonly IConfigProvider _configProvider;
    private readonly ILogger<ConnectionSettingsSetter> _logger;

    public ConnectionSettingsSetter(IConfigProvider configProvider, ILogger<ConnectionSettingsSetter> logger)
    {
        _configProvider = configProvider;
        _logger = logger;
    }

    public async Task SetUserConnectionSettingsAsync(string serverUri, string accessToken)
    {
        var connectionSettings = new ServerConnectSettings { ApiUrl = serverUri, AccessToken = accessToken };
        
        ValidateConnectionSettings(connectionSettings);

        var userConfig = await _configProvider.GetUserConfigurationAsync();
        // Deserializing the text "null" gives null, so an empty JObject is the fallback.
        var userConfigJson = JsonConvert.DeserializeObject<JObject>(userConfig) ?? new JObject();
            
        // NullValueHandling.Ignore drops null properties, and the whole section is replaced rather
        // than merged, so older fields under this key are discarded.
        userConfigJson["ServerConnectSettings"] = JObject.Parse(JsonConvert.SerializeObject(new ServerConnectSettings()
        {
            ApiUrl = connectionSettings.ApiUrl,
            AccessToken =  connectionSettings.AccessToken
        }, new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        }));
        var userConfigString = JsonConvert.SerializeObject(userConfigJson, Formatting.Indented);

        await _configProvider.SetUserConfigurationAsync(userConfigString);
    }

    private void ValidateConnectionSettings(ServerConnectSettings settings)
    {
        if (string.IsNullOrEmpty(settings.ApiUrl) || !Uri.TryCreate(settings.ApiUrl, UriKind.Absolute, out var uri) ||
            (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
        {
            _logger.LogError("Exitcode 25: only 'http' and 'https' schemes are allowed");
            throw new InvalidServerUriException();
        }

        try
        {
            _ = new Uri(settings.ApiUrl);
        }
        catch
        {
            throw new InvalidServerUriException();
        }

        // A token made only of spaces counts as missing.
        if (string.IsNullOrWhiteSpace(settings.AccessToken))
        {
            throw new InvalidAccessTokenException();
        }
    }
}
