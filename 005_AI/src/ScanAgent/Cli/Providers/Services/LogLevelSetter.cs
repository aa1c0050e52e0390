/*
 * Changes the NLog minimum level in two ways: at runtime on the loaded configuration, or
 * permanently by rewriting "minLevel" of the first rule in the base configuration JSON. Both parse
 * the input first, so an unknown name throws InvalidLogLevelException before anything changes.
 */
using System.Linq;
using System.Threading.Tasks;
using AI.ScanAgent.Cli.Providers.Interfaces;
using AI.ScanAgent.Common.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.Providers.Services;

public class LogLevelSetter : ILogLevelSetter
{
    private const string LogConsoleTargetName = "consoleTarget";
    private readonly IConfigProvider _configProvider;

    public LogLevelSetter(IConfigProvider configProvider)
    {
        _configProvider = configProvider;
    }

    public void SetLogLevel(string logLevelInput)
    {
        var logLevel = GetLogLevelFromString(logLevelInput);

        // Only the first rule writing to both the file target and the console target is changed,
        // from the chosen level up to Fatal; if none matches, the null-conditional makes this a
        // no-op.
        NLog.LogManager.Configuration.LoggingRules
            .FirstOrDefault(x => !x.Targets.IsNullOrEmpty() && 
                                 x.Targets.Any(fileTarget => fileTarget.Name == "fileTarget") && 
                                 x.Targets.Any(consoleTarget => consoleTarget.Name == LogConsoleTargetName))?
            .SetLoggingLevels(logLevel, LogLevel.Fatal);

        // Existing loggers keep their earlier rules until reconfigured, so the new level takes
        // effect only after this call.
        NLog.LogManager.ReconfigExistingLoggers();
    }

    public async Task SetLogLevelPermanentlyAsync(string logLevelInput)
    {
        var logLevel = GetLogLevelFromString(logLevelInput);

        var config = await _configProvider.GetBaseConfigurationAsync();

        var updatedConfig = GetUpdatedConfig(config, logLevel);

        await _configProvider.SetBaseConfigurationAsync(updatedConfig);
    }

    private LogLevel GetLogLevelFromString(string logLevelInput)
    {
        try
        {
            return LogLevel.FromString(logLevelInput);
        }
        catch (System.ArgumentException e)
        {
            throw new InvalidLogLevelException("Invalid log level: " + logLevelInput, e);
        }
    }

    private string GetUpdatedConfig(string config, LogLevel logLevel)
    {
        var configJObject = JsonConvert.DeserializeObject<JObject>(config);
        try
        {
            // A missing "NLog" or "rules" node, or an empty rules array, raises here and is
            // rethrown as InvalidConfigurationException.
            configJObject["NLog"]["rules"].First["minLevel"] = logLevel.ToString();
        }
        catch (System.Exception e)
        {
            throw new InvalidConfigurationException("Invalid logger configuration", e);
        }

        return JsonConvert.SerializeObject(configJObject, Formatting.Indented);
    }
}
