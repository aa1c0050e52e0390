/*
 * Builds the application configuration and the NLog setup from layered sources. GetConfiguration
 * stacks the optional appSettings.json from the application directory, then the optional user
 * file, then environment variables, so a later source overrides the same key. ConfigureNLog reads
 * the NLog section from that result and swaps the file target's paths for provider values.
 */
using System;
using System.IO;
using AI.Common.PathUtils;
using AI.ScanAgent.Cli.Factories;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Extensions;
using Microsoft.Extensions.Configuration;
using NLog;
using NLog.Extensions.Logging;
using NLog.Targets;
using Utilities.Common.Extensions;
using OsType = System.Runtime.InteropServices.OSPlatform;

namespace AI.ScanAgent.Cli.Helpers;

public static class ConfigurationHelper
{
    private const string BaseSettingsFileName = "appSettings.json";
    private const string UserSettingsFileName = "appSettings.user.json";
    public const string LogFileTargetName = "fileTarget";

    /// <summary>
    /// Both JSON files are optional and reloaded on change; the user file is added by absolute
    /// path, so SetBasePath matters only for the base file.
    /// </summary>
    public static IConfiguration GetConfiguration()
    {
        var builder = new ConfigurationBuilder();
        var baseFilePath = GetBaseConfigFile();
        baseFilePath = baseFilePath.GetDirectoryPath();
        builder
            .SetBasePath(baseFilePath.ToString())
            .AddJsonFile(BaseSettingsFileName, true, true);
        var userFilePath = GetUserConfigFile();
        builder
            .AddJsonFile(userFilePath.ToString(), true, true)
            .AddEnvironmentVariables();
        try
        {
            return builder.Build();
        }
        //обработка некорректного json файла
        catch (InvalidDataException exception)
        {
            throw new InvalidConfigurationException(exception.Message, exception);
        }
    }

    public static void ConfigureNLog()
    {
        LogManager.Flush();
        var configSection = GetConfiguration().GetSection("NLog");
        // A missing or empty NLog section throws here, before the current logging configuration is
        // replaced.
        if (configSection.GetChildren().IsEmpty())
        {
            throw new InvalidConfigurationException("Missing configuration");
        }

        LogManager.Configuration = new NLogLoggingConfiguration(configSection);

        var fileTarget = LogManager.Configuration.FindTargetByName<FileTarget>(LogFileTargetName);
        var fileTargetProvider = LoggerConfigurationProviderFactory.GetFileTargetProvider();

        // Provider paths replace only names that are already set: a blank FileName or a null or
        // blank ArchiveFileName keeps its configured value.
        if (!string.IsNullOrWhiteSpace(fileTarget.FileName.ToString()))
        {
            fileTarget.FileName = fileTargetProvider.GetFileName();
        }

        if (!string.IsNullOrWhiteSpace(fileTarget.ArchiveFileName?.ToString()))
        {
            fileTarget.ArchiveFileName = fileTargetProvider.GetArchiveFileName();
        }

        LogManager.Configuration.Reload();
    }

    public static SystemPath GetBaseConfigFile()
    {
        return SystemPathTools.AsPath(AppContext.BaseDirectory).Append(BaseSettingsFileName);
    }

    public static SystemPath GetUserConfigFile()
    {
        // On Linux the user file is read from $HOME/aisa; on other platforms it sits next to the
        // base file.
        var baseConfigDirectory = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OsType.Linux)
            ? SystemPathTools.AsPath(Environment.GetEnvironmentVariable("HOME")).Append("aisa")
            : SystemPathTools.AsPath(AppContext.BaseDirectory);
        return baseConfigDirectory.Append(UserSettingsFileName);
    }
}
