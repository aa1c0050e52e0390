/*
 * Builds the application configuration from a base settings JSON beside the executable, a per-user
 * settings JSON and environment variables, then uses its "NLog" section to configure logging.
 * GetConfiguration layers these sources. ConfigureNLog calls it, replaces the NLog configuration,
 * substitutes provider-supplied names on the named file target, and reloads.
 */
using System.Runtime.InteropServices;
using AI.ScanAgent.Cli.Factories;
using AI.ScanAgent.Common.Exceptions;
using Microsoft.Extensions.Configuration;
using NLog;
using NLog.Config;
using NLog.Extensions.Logging;
using NLog.Targets;
using AI.Common.PathUtils;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.Helpers;

public static class ConfigurationHelper
{
    private const string BaseSettingsFileName = "appSettings.json";
    private const string UserSettingsFileName = "appSettings.user.json";
    public const string LogFileTargetName = "fileTarget";
    
    public static IConfiguration GetConfiguration()
    {
        var builder = new ConfigurationBuilder();

        var baseConfigPath = GetBaseConfigFile().GetDirectoryPath();

        // Sources added later override earlier ones, so environment variables beat the user file,
        // which beats the base file. Both files are optional. The user file is passed as a full
        // path rather than a name relative to the base path.
        var extendedBuilder = builder.SetBasePath(baseConfigPath.ToString())
                                     .AddJsonFile(BaseSettingsFileName, optional: true, reloadOnChange: true)
                                     .AddJsonFile(GetUserConfigFile().ToString(), optional: true, reloadOnChange: true)
                                     .AddEnvironmentVariables();
        try
        {
            return extendedBuilder.Build();
        }
        catch (InvalidDataException e)
        {
            // Malformed JSON surfaces from Build as InvalidDataException and is rethrown as the
            // application's configuration exception, with the original kept as the inner
            // exception.
            throw new InvalidConfigurationException(e.Message, e);
        }
    }

    public static void ConfigureNLog()
    {
        // Flushing first writes out messages still buffered for the current targets before they
        // are replaced.
        LogManager.Flush();

        var config = GetConfiguration().GetSection("NLog");
        // An absent "NLog" section also has no children, so it fails here too.
        if (config.GetChildren().IsEmpty())
        {
            throw new InvalidConfigurationException("Missing configuration");
        }

        LogManager.Configuration = new NLogLoggingConfiguration(config);

        var loggerFileTarget = LogManager.Configuration.FindTargetByName<FileTarget>(LogFileTargetName);
        var fileTargetProvider = LoggerConfigurationProviderFactory.GetFileTargetProvider();
        // Only names that configuration actually sets are replaced; a blank name or a missing
        // archive name is left as it is.
        if (!string.IsNullOrWhiteSpace(loggerFileTarget.FileName.ToString()))
        {
            loggerFileTarget.FileName = fileTargetProvider.GetFileName();
        }
        if (!string.IsNullOrWhiteSpace(loggerFileTarget.ArchiveFileName?.ToString()))
        {
            loggerFileTarget.ArchiveFileName = fileTargetProvider.GetArchiveFileName();
        }
        
        // Reloading applies the substituted file and archive names.
        LogManager.Configuration.Reload();
    }

    public static SystemPath GetBaseConfigFile()
    {
        return AppContext.BaseDirectory.AsPath().Append(BaseSettingsFileName);
    }

    public static SystemPath GetUserConfigFile()
    {
        // On Linux the user file lives in an "aisa" folder under HOME; elsewhere it sits in the
        // same folder as the base file.
        var configDirectory = RuntimeInformation.IsOSPlatform(OSPlatform.Linux)
                                  ? Environment.GetEnvironmentVariable("HOME").AsPath().Append("aisa")
                                  : AppContext.BaseDirectory.AsPath();

        return configDirectory.Append(UserSettingsFileName);
    }
}
