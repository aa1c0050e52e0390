/*
 * Stores a user's server address and access token asynchronously.
 */
using System.Threading.Tasks;

namespace AI.ScanAgent.Cli.Providers.Interfaces;

public interface IConnectionSettingsSetter
{
    Task SetUserConnectionSettingsAsync(string serverUri, string accessToken);
}
