/*
 * Entry point of the scan console client. Main declares the command line with System.CommandLine,
 * copies every parsed option into a CmdState and hands it to StartProcessAsync, whose integer
 * result becomes the process exit code. StartProcessAsync first lets only one instance run per
 * machine through a named mutex and builds the dependency container from the parsed parameters. It
 * then handles the version and settings-only modes, applies connection settings and log level,
 * refreshes the access token, checks the client version and finally runs the scan runner. Failures
 * are turned into exit codes, printed as "Exit code: N" lines and logged through TryLog, which
 * falls back to the NLog class logger when no Microsoft logger exists yet.
 */
using System.CommandLine;
using System.CommandLine.Builder;
using System.CommandLine.Invocation;
using System.Reflection;
using AI.ScanAgent.Cli.CmdArgumentsParsing;
using AI.ScanAgent.Cli.Helpers;
using AI.ScanAgent.Cli.Providers.Interfaces;
using AI.ScanAgent.Cli.Services;
using AI.ScanAgent.Common.CommandLineHandling;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NLog;
using Utilities.Common.Extensions;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using LogLevel = NLog.LogLevel;

namespace AI.ScanAgent.Cli;

internal static class Program
{
    /// <summary>
    /// The Global\ prefix puts the mutex in the machine-wide namespace on Windows, so only one copy
    /// of the client can hold it across all sessions.
    /// </summary>
    private const string MutexName = "Global\\aic_light_instance";

    private static async Task<int> Main(string[] args)
    {
        var cmdOptions = new CmdArgumentsParsing.CmdOptions();
        var cmd = new CmdArgumentsParsing.CmdCommands(cmdOptions);
        // The handler reads every option value from the parse result into one CmdState, so the
        // rest of the program works only with that object; the exit code it sets is what
        // InvokeAsync returns below.
        cmd.RootCommand.SetHandler(async context =>
        {
            var state = new CmdArgumentsParsing.CmdState
            {
                CreateProject = context.ParseResult.GetValueForOption(cmdOptions.CreateProjectOption),
                Status = context.ParseResult.GetValueForOption(cmdOptions.StatusOption),
                NoWait = context.ParseResult.GetValueForOption(cmdOptions.NoWaitOption),
                SetSettings = context.ParseResult.GetValueForOption(cmdOptions.SetSettingsOption),
                FullScan = context.ParseResult.GetValueForOption(cmdOptions.FullScanOption),
                RestoreSources = context.ParseResult.GetValueForOption(cmdOptions.RestoreSourcesOption),
                ScanOff = context.ParseResult.GetValueForOption(cmdOptions.ScanOffOption),
                ListResults = context.ParseResult.GetValueForOption(cmdOptions.ListResultsOption),
                NoLocalize = context.ParseResult.GetValueForOption(cmdOptions.NoLocalizeOption),
                NoClearCache = context.ParseResult.GetValueForOption(cmdOptions.NoClearCache),
                IsDebug = context.ParseResult.GetValueForOption(cmdOptions.DebugOption),
                IsIncremental = context.ParseResult.GetValueForOption(cmdOptions.IncrementalOption),
                RunByService = context.ParseResult.GetValueForOption(cmdOptions.RunByServiceOption),
                DdPython = context.ParseResult.GetValueForOption(cmdOptions.DdPythonOption),
                Version = context.ParseResult.GetValueForOption(cmdOptions.VersionOption),
                GenerateWafPatch = context.ParseResult.GetValueForOption(cmdOptions.GenerateWafPatchOption),
                LogLevel = context.ParseResult.GetValueForOption(cmdOptions.LogLevelOption),
                PolicySettingsFile = context.ParseResult.GetValueForOption(cmdOptions.PolicySettingsFileOption),
                ProjectName = context.ParseResult.GetValueForOption(cmdOptions.ProjectNameOption),
                PoliciesPath = context.ParseResult.GetValueForOption(cmdOptions.PoliciesPathOption),
                ProjectSettingsFile = context.ParseResult.GetValueForOption(cmdOptions.ProjectSettingsFileOption),
                ReportsFolder = context.ParseResult.GetValueForOption(cmdOptions.ReportsFolderOption),
                Reports = context.ParseResult.GetValueForOption(cmdOptions.ReportsOption),
                ScanTarget = context.ParseResult.GetValueForOption(cmdOptions.ScanTargetOption),
                ShortScanResultId = context.ParseResult.GetValueForOption(cmdOptions.ShortScanResultId),
                OtherScanResultId = context.ParseResult.GetValueForOption(cmdOptions.OtherShortScanResultId),
                ProjectId = context.ParseResult.GetValueForOption(cmdOptions.ProjectIdOption),
                BranchName = context.ParseResult.GetValueForOption(cmdOptions.BranchNameOption),
                CreateBranchIfNotExist = context.ParseResult.GetValueForOption(cmdOptions.CreateBranchIfNotExistOption),
                ScanResultId = context.ParseResult.GetValueForOption(cmdOptions.ScanResultIdOption),
                ServerUri = context.ParseResult.GetValueForOption(cmdOptions.ServerUriOption),
                AccessToken = context.ParseResult.GetValueForOption(cmdOptions.AccessTokenOption),
                ReportAdditionalData = context.ParseResult.GetValueForOption(cmdOptions.ReportAdditionalDataOption),
                FileExclusionsPath = context.ParseResult.GetValueForOption(cmdOptions.FileExclusionsPathOption)
            };

            context.ExitCode = await StartProcessAsync(state);
        });

        // The middleware chain adds help, directives, typo suggestions and parse-error output, so
        // on a parse error the error is printed and the handler is not run; UseExceptionHandler
        // catches exceptions escaping the handler, and CancelOnProcessTermination cancels the
        // invocation when the process is asked to stop.
        return await new CommandLineBuilder(cmd.RootCommand)
            .UseHelp()
            .UseEnvironmentVariableDirective()
            .UseParseDirective()
            .UseSuggestDirective()
            .RegisterWithDotnetSuggest()
            .UseTypoCorrections()
            .UseParseErrorReporting()
            .UseExceptionHandler()
            .CancelOnProcessTermination()
            .Build()
            .InvokeAsync(args);
    }

    private static async Task<int> StartProcessAsync(CmdArgumentsParsing.CmdState cmdState)
    {
        // initiallyOwned is true, so a newly created mutex is owned by this thread at once; isNew
        // is false when another process already created the name, and this instance then exits
        // with -1 before doing anything else.
        var singleInstance = new Mutex(true, MutexName, out var isNew);
        if (isNew == false)
        {
            //Due to _cmd PSExec does not support line feed AND Console.Out.NewLine doesn't work
            singleInstance.Dispose();
            Console.WriteLine("Another instance is already running");
            Console.WriteLine("Exit code: " + -1);
            return -1;
        }

        // Ctrl+C ends the process at once with exit code 100, whatever step is running.
        Console.CancelKeyPress += (_, _) =>
        {
            Console.WriteLine("Exit code: " + 100);
            Environment.Exit(100);
        };

        // Stays null until the container has produced a logger factory, so failures before that
        // point are logged through NLog directly in TryLog.
        ILogger? logger = null;

        try
        {
            // Option values are converted before any service exists; an exception thrown here is
            // caught below and mapped to an exit code.
            var commandParameters = cmdState.ParseCmdState();
            var serviceProvider = ServiceProviderHelper.BuildDi(commandParameters);

            // The version and settings-only modes return before the token refresh and the version
            // check, so they never call RefreshTokenAsync or CurrentVersionIsActualAsync.
            if (cmdState.Version)
            {
                OutputVersion(serviceProvider);
                return 0;
            }

            if (cmdState.SetSettings)
            {
                return await SetConfigurationSettingsAsync(cmdState, serviceProvider);
            }

            // Both values are needed together; when given, they are stored and the container is
            // built again, so services resolved from here on are created after the new connection
            // settings are in place.
            if (!string.IsNullOrEmpty(cmdState.ServerUri) && !string.IsNullOrEmpty(cmdState.AccessToken))
            {
                await serviceProvider.GetRequiredService<IConnectionSettingsSetter>()
                    .SetUserConnectionSettingsAsync(cmdState.ServerUri, cmdState.AccessToken);
                serviceProvider = ServiceProviderHelper.BuildDi(commandParameters);
            }

            // Here the level goes through SetLogLevel, while the settings-only mode uses
            // SetLogLevelPermanentlyAsync instead.
            if (!string.IsNullOrWhiteSpace(cmdState.LogLevel))
            {
                serviceProvider.GetRequiredService<ILogLevelSetter>().SetLogLevel(cmdState.LogLevel);
            }

            var loggerFactory = serviceProvider.GetRequiredService<ILoggerFactory>();
            logger = loggerFactory.CreateLogger("ScanConsoleRunner");

            // Refresh token because it can be expired
            var refreshResult = await serviceProvider.GetRequiredService<ApiClientFacade>().RefreshTokenAsync();
            // Any non-zero value is returned unchanged as the exit code;
            // ApiClientFacade.RefreshTokenAsync yields ErrorCode.NoAccessToServer whenever
            // obtaining a token throws.
            if (refreshResult != 0)
            {
                return refreshResult;
            }

            var isVersionActual = await serviceProvider.GetRequiredService<IVersionCheckService>()
                .CurrentVersionIsActualAsync();
            if (!isVersionActual)
            {
                Console.WriteLine("The version is out of date. Update AI.Shell.");
                Console.WriteLine("Exit code: " + 27);
                return 27;
            }

            // Reached only after every check has passed; the runner's result becomes the exit
            // code.
            return await serviceProvider.GetRequiredService<BaseScanAgent.ScanConsoleRunner>()
                .RunAsync(commandParameters);
        }
        catch (Exception ex) when (ex.TryGetExceptionOfType<EnvironmentExitException>(out var environmentEx))
        {
            // The filter lets TryGetExceptionOfType find an EnvironmentExitException even when it
            // is wrapped in another exception; its ExitCode becomes the result, and only its inner
            // exception, if present, is logged, at Error level.
            if (environmentEx.InnerException != null)
            {
                TryLog(exception: environmentEx.InnerException, logger: logger, logLevel: LogLevel.Error);
            }

            Console.WriteLine("Exit code: " + environmentEx.ExitCode);
            return environmentEx.ExitCode;
        }
        catch (Exception ex)
        {
            // Any other exception prints its message, is logged with its details only at Debug
            // level, and GetErrorExitCode maps it to the exit code.
            Console.WriteLine(ex.Message);
            TryLog(exception: ex, logger: logger, logLevel: LogLevel.Debug);

            var code = ex.GetErrorExitCode();
            Console.WriteLine("Exit code: " + code);
            return code;
        }
        finally
        {
            // Flushing and shutting NLog down on every return path writes buffered log entries
            // before the process ends; KeepAlive keeps the mutex object reachable up to here, so
            // the garbage collector cannot finalize it and drop the handle while the run is still
            // going.
            LogManager.Flush();
            LogManager.Shutdown();
            GC.KeepAlive(singleInstance);
        }
    }

    private static void OutputVersion(IServiceProvider serviceProvider)
    {
        var versionProvider = serviceProvider.GetRequiredService<IVersionProvider>();
        // The version from IVersionProvider is preferred; when ClientVersion or its Version is
        // null, the executing assembly's version is printed, and if that is null too WriteLine
        // prints an empty line.
        var version = versionProvider.ClientVersion?.Version ?? Assembly.GetExecutingAssembly().GetName().Version?.ToString();
        Console.WriteLine(version);
    }

    /// <summary>
    /// Settings-only mode stores the connection settings and/or the log level and returns 0, even
    /// when neither option was given.
    /// </summary>
    private static async Task<int> SetConfigurationSettingsAsync(CmdArgumentsParsing.CmdState cmdState, IServiceProvider serviceProvider)
    {
        try
        {
            if (!string.IsNullOrEmpty(cmdState.ServerUri) && !string.IsNullOrEmpty(cmdState.AccessToken))
            {
                await serviceProvider.GetRequiredService<IConnectionSettingsSetter>()
                    .SetUserConnectionSettingsAsync(cmdState.ServerUri, cmdState.AccessToken);
            }

            if (!string.IsNullOrEmpty(cmdState.LogLevel))
            {
                await serviceProvider.GetRequiredService<ILogLevelSetter>()
                    .SetLogLevelPermanentlyAsync(cmdState.LogLevel);
            }

            return 0;
        }
        catch (Exception ex)
        {
            var code = ex.GetErrorExitCode();
            // Code 1000 is rethrown, so the catch blocks in StartProcessAsync handle it; any other
            // failure is reported here and returned as the exit code.
            if (code == 1000)
            {
                throw;
            }

            // No logger exists yet at this point, so both calls go through the NLog class logger.
            TryLog("Failed to apply the settings", null, null, LogLevel.Error);
            TryLog(exception: ex, logger: null, logLevel: LogLevel.Debug);

            return code;
        }
    }
    
    /// <summary>
    /// Logging must not cause a second failure, so any exception from the logger is only written to
    /// the console. With a logger, the NLog level is converted by NlogLevelToMicrosoftLevel;
    /// without one, the NLog logger for this class is used.
    /// </summary>
    private static void TryLog(string? message = null, Exception? exception = null, ILogger? logger = null, LogLevel? logLevel = null)
    {
        try
        {
            if (logger != null)
            {
                logger.Log(NlogLevelToMicrosoftLevel(logLevel!), exception, message);
            } else
            {
                LogManager.GetCurrentClassLogger().Log(logLevel, exception, message);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.ToString());
        }
    }

    private static Microsoft.Extensions.Logging.LogLevel NlogLevelToMicrosoftLevel(LogLevel level)
    {
        // Both enumerations order their levels the same way, so the NLog ordinal is reused as the
        // Microsoft value: Trace 0, Debug 1, Info 2, Warn 3, Error 4, Fatal 5. For example, NLog
        // Error has ordinal 4 and maps to Microsoft Error (4).
        return (Microsoft.Extensions.Logging.LogLevel)level.Ordinal;
    }
}
