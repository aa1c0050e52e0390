/*
 * Reads and writes the base and user configuration as raw strings, asynchronously.
 */
using System.Threading.Tasks;

namespace AI.ScanAgent.Cli.Providers.Interfaces;

public interface IConfigProvider
{
    Task SetBaseConfigurationAsync(string baseConfig);
    Task<string> GetBaseConfigurationAsync();
    Task SetUserConfigurationAsync(string userConfig);
    Task<string> GetUserConfigurationAsync();
}
