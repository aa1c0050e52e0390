/*
 * Reads and writes two configuration texts at ConfigurationHelper paths: a base file that must
 * already exist for both operations, and an optional per-user file.
 */
using AI.Common.PathUtils;
using AI.ScanAgent.Cli.Helpers;
using AI.ScanAgent.Cli.Providers.Interfaces;
using AI.ScanAgent.Common.Exceptions;
using System.Threading.Tasks;
namespace AI.ScanAgent.Cli.Providers.Services;

public class ConfigProvider : IConfigProvider
{
    public async Task<string> GetBaseConfigurationAsync()
    {
        var baseConfigFilePath = ConfigurationHelper.GetBaseConfigFile();

        CheckIfFileExists(baseConfigFilePath);
        
        return await baseConfigFilePath.ReadAllTextAsync();
    }

    public async Task<string> GetUserConfigurationAsync()
    {
        var userConfigFilePath = ConfigurationHelper.GetUserConfigFile();
        // A missing user file yields the empty JSON object "{}", so callers can parse and merge
        // into it without a special case.
        var userConfig = userConfigFilePath.FileExists()
            ? await userConfigFilePath.ReadAllTextAsync() 
            : "{}";

        return userConfig;
    }

    public async Task SetBaseConfigurationAsync(string baseConfig)
    {
        var baseConfigFilePath = ConfigurationHelper.GetBaseConfigFile();

        // The base file is only ever overwritten, never created; an absent file throws
        // InvalidConfigurationException.
        CheckIfFileExists(baseConfigFilePath);

        await baseConfigFilePath.WriteAllTextAsync(baseConfig);
    }

    public async Task SetUserConfigurationAsync(string userConfig)
    {
        var userConfigFilePath = ConfigurationHelper.GetUserConfigFile();
        // Creating the parent directory first lets the first-ever user write succeed.
        userConfigFilePath.GetDirectoryPath().CreateDirectoryIfNotExists();

        await userConfigFilePath.WriteAllTextAsync(userConfig);
    }

    private void CheckIfFileExists(SystemPath path)
    {
        if (!path.FileExists())
        {
            throw new InvalidConfigurationException("Base configuration file doesn't exist");
        }
    }
}
