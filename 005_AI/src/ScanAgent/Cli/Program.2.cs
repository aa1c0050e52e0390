/*
 * Entry point of the scan agent console: Main sets up command-line parsing, and its root handler
 * copies every parsed option into a CmdState that StartProcessAsync consumes. StartProcessAsync
 * holds a named mutex so only one instance runs. It then turns CmdState into command parameters
 * and a DI container and takes one of three paths: print the version, save settings, or refresh
 * the token, check the client version and hand off to ScanConsoleRunner. Every outcome becomes a
 * numeric exit code, and once the mutex is held, NLog is flushed and shut down in the finally
 * block.
 */
using System;
using System.CommandLine;
using System.CommandLine.Builder;
using System.CommandLine.Invocation;
using System.CommandLine.Parsing;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AI.ScanAgent.Cli.BaseScanAgent;
using AI.ScanAgent.Cli.CmdArgumentsParsing;
using AI.ScanAgent.Cli.Helpers;
using AI.ScanAgent.Cli.Providers.Interfaces;
using AI.ScanAgent.Cli.Services;
using AI.ScanAgent.Common;
using AI.ScanAgent.Common.Exceptions;
using AI.ScanAgent.Common.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NLog;
using Utilities.Common.Extensions;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using LogLevel = NLog.LogLevel;

namespace AI.ScanAgent.Cli
{
    static class Program
    {
        /// <summary>
        /// The Global\ prefix puts the Windows named mutex in the machine-wide namespace, so an
        /// instance started from another user session sees it too.
        /// </summary>
        const string MutexName = @"Global\aic_light_instance";
        static async Task<int> Main(string[] args)
        {
            // The same CmdOptions instance is given to CmdCommands and read back in the handler;
            // values can only be fetched through the exact option objects that were registered on
            // the root command.
            var cmdOptions = new CmdArgumentsParsing.CmdOptions();
            var commands = new CmdArgumentsParsing.CmdCommands(cmdOptions);


            // The handler runs only after parsing succeeds; the exit code it stores on the context
            // is what InvokeAsync returns from Main.
            commands.RootCommand.SetHandler(async (context) =>
            {
                // Each property takes its value from one option; an option absent from the command
                // line yields that option's default, so flags are false and strings are null
                // unless the option defines otherwise.
                CmdState cmdState = new CmdState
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
                    ScanResultId = context.ParseResult.GetValueForOption(cmdOptions.ScanResultIdOption),
                    ServerUri = context.ParseResult.GetValueForOption(cmdOptions.ServerUriOption),
                    AccessToken = context.ParseResult.GetValueForOption(cmdOptions.AccessTokenOption),
                    ReportAdditionalData = context.ParseResult.GetValueForOption(cmdOptions.ReportAdditionalDataOption),
                    FileExclusionsPath = context.ParseResult.GetValueForOption(cmdOptions.FileExclusionsPathOption)
                };


                context.ExitCode = await StartProcessAsync(cmdState);
            });

            // The middleware is listed one by one instead of through defaults. InvokeAsync parses
            // args, handles help and directives itself, otherwise runs the root handler, and
            // returns the resulting exit code.
            return await new CommandLineBuilder(commands.RootCommand)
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

        /// <summary>
        /// Runs one full command and maps every outcome to an agent exit code; the order of the
        /// checks below decides which command wins when several flags are given.
        /// </summary>
        static async Task<int> StartProcessAsync(CmdState cmdState)
        {
            // Stays null until the container exists, so failures before that point are logged by
            // TryLog through NLog's class logger instead.
            ILogger logger = null;

            // With initiallyOwned set, this process owns the mutex only when it created it;
            // createdNew false means another process already holds the name.
            Mutex mutex = new Mutex(true, MutexName, out bool createdNew);
            if (!createdNew)
            {
                mutex.Dispose();
                Console.WriteLine("Another instance is already running");
                Console.WriteLine($"Exit code: {(int)AI_SCANAGENT_EXIT_CODE.COMMON_ANOTHER_PROCESS_EXISTS}");
                return (int)AI_SCANAGENT_EXIT_CODE.COMMON_ANOTHER_PROCESS_EXISTS;
            }

            // Ctrl+C terminates the process at once with the stopped-by-user code rather than
            // cancelling the running work.
            Console.CancelKeyPress += (_, _) =>
            {
                Console.WriteLine($"Exit code: {(int)AI_SCANAGENT_EXIT_CODE.COMMON_SCAN_STOPPED_BY_USER}");
                Environment.Exit((int)AI_SCANAGENT_EXIT_CODE.COMMON_SCAN_STOPPED_BY_USER);
            };

            try
            {
                // Parsing failures throw here and are turned into exit codes by the catch blocks
                // below.
                var commandParameters = CmdStateParser.ParseCmdState(cmdState);
                var serviceProvider = ServiceProviderHelper.BuildDi(commandParameters);

                // Version output happens before any server contact, so it works without connection
                // settings.
                if (cmdState.Version)
                {
                    OutputVersion(serviceProvider);
                    return 0;
                }

                // Settings mode returns right after saving and never authenticates or scans.
                if (cmdState.SetSettings)
                {
                    return await SetConfigurationSettingsAsync(cmdState, serviceProvider);
                }

                // Only a complete pair of server URI and token is saved. The container is then
                // rebuilt from the same parameters, so anything it reads from the stored settings
                // at build time sees the new values.
                if (!string.IsNullOrEmpty(cmdState.ServerUri) && !string.IsNullOrEmpty(cmdState.AccessToken))
                {
                    await serviceProvider.GetRequiredService<IConnectionSettingsSetter>().SetUserConnectionSettingsAsync(cmdState.ServerUri, cmdState.AccessToken);
                    serviceProvider = ServiceProviderHelper.BuildDi(commandParameters);
                }

                // This path uses the non-persistent setter; the set-settings path uses
                // SetLogLevelPermanentlyAsync instead.
                if (!string.IsNullOrWhiteSpace(cmdState.LogLevel))
                {
                    serviceProvider.GetRequiredService<ILogLevelSetter>().SetLogLevel(cmdState.LogLevel);
                }

                logger = serviceProvider
                    .GetRequiredService<ILoggerFactory>()
                    .CreateLogger(nameof(ScanConsoleRunner));

                // A failed token refresh ends the run with the facade's code (authentication,
                // license or connection), before the version check and before any scan.
                var apiFacade = serviceProvider.GetRequiredService<ApiClientFacade>();
                var exitCode = await apiFacade.RefreshTokenAsync();

                if (exitCode != 0)
                {
                    return exitCode;
                }

                var versionCheckService = serviceProvider.GetRequiredService<IVersionCheckService>();
                if (!await versionCheckService.CurrentVersionIsActualAsync())
                {
                    Console.WriteLine("The version is out of date. Update AI.Shell.");
                    Console.WriteLine($"Exit code: {(int)AI_SCANAGENT_EXIT_CODE.UPDATE_SCANAGENT_NOT_ACTUAL}");
                    return (int)AI_SCANAGENT_EXIT_CODE.UPDATE_SCANAGENT_NOT_ACTUAL;
                }

                // The runner's result becomes the process exit code unchanged.
                return await serviceProvider.GetRequiredService<ScanConsoleRunner>().RunAsync(commandParameters);
            }
            catch (Exception e) when (e.TryGetExceptionOfType(out EnvironmentExitException mainException))
            {
                // The filter matches when the extension finds an EnvironmentExitException in e.
                // Its own ExitCode is returned, and only its inner exception, if there is one, is
                // logged at Error.
                if (mainException.InnerException != null)
                {
                    TryLog(exception: mainException.InnerException, logger: logger, logLevel: LogLevel.Error);
                }

                Console.WriteLine($"Exit code: {mainException.ExitCode}");
                return mainException.ExitCode;
            }
            catch (Exception e)
            {
                // Any other exception shows only its message on the console; the full exception
                // goes to the log at Debug, and GetErrorExitCode derives the exit code from it.
                Console.WriteLine(e.Message);
                TryLog(exception: e, logger: logger, logLevel: LogLevel.Debug);

                int errorExitCode = e.GetErrorExitCode();
                Console.WriteLine($"Exit code: {errorExitCode}");
                return errorExitCode;
            }
            finally
            {
                // GC.KeepAlive keeps the mutex reachable until this point, so it cannot be
                // collected and its handle released while a scan is still running.
                LogManager.Flush();
                LogManager.Shutdown();
                GC.KeepAlive(mutex);
            }
        }

        /// <summary>
        /// Prefers the client version reported by IVersionProvider and falls back to the executing
        /// assembly's version; if both are null, Console.WriteLine prints an empty line.
        /// </summary>
        static void OutputVersion(IServiceProvider serviceProvider)
        {
            var versionProvider = serviceProvider.GetRequiredService<IVersionProvider>();
            var version = versionProvider.ClientVersion?.Version;

            if (version == null)
            {
                //for local development
                version = Assembly.GetExecutingAssembly().GetName().Version?.ToString();
            }
            Console.WriteLine(version);
        }

        /// <summary>
        /// Saves the server connection only when both URI and token are given, and persists the log
        /// level when one is given. It returns COMMON_OK even when neither was supplied.
        /// </summary>
        static async Task<int> SetConfigurationSettingsAsync(CmdState cmdState, IServiceProvider serviceProvider)
        {
            try
            {
                if (!string.IsNullOrEmpty(cmdState.ServerUri) && !string.IsNullOrEmpty(cmdState.AccessToken))
                {
                    await serviceProvider.GetRequiredService<IConnectionSettingsSetter>().SetUserConnectionSettingsAsync(cmdState.ServerUri, cmdState.AccessToken);
                }

                if (!string.IsNullOrEmpty(cmdState.LogLevel))
                {
                    await serviceProvider.GetRequiredService<ILogLevelSetter>().SetLogLevelPermanentlyAsync(cmdState.LogLevel);
                }

                return (int)AI_SCANAGENT_EXIT_CODE.COMMON_OK;
            }
            catch (Exception e)
            {
                var errorExitCode = e.GetErrorExitCode();
                // Parameter parsing errors are rethrown so StartProcessAsync's handlers print the
                // message and exit code. Other failures get a short Error line and a detailed
                // Debug entry here.
                if (errorExitCode == (int)AI_SCANAGENT_EXIT_CODE.PARAMS_PARSING_ERROR)
                {
                    throw;
                }

                TryLog(message: "Failed to apply the settings", logLevel: LogLevel.Error);
                TryLog(exception: e, logLevel: LogLevel.Debug);

                return errorExitCode;
            }
        }

        /// <summary>
        /// Uses the Microsoft logger when one is given and otherwise NLog's current class logger.
        /// Any failure while logging is written to the console instead of escaping from the
        /// caller's catch block.
        /// </summary>
        private static void TryLog(string message = null, Exception exception = null, ILogger logger = null, LogLevel logLevel = null)
        {
            try
            {
                if (logger != null)
                {
                    logger.Log(NlogLevelToMicrosoftLevel(logLevel), exception: exception, message: message);
                }
                else
                {
                    LogManager.GetCurrentClassLogger().Log(logLevel, exception, message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        // Mapping from NLog to Microsoft levels
        private static Microsoft.Extensions.Logging.LogLevel NlogLevelToMicrosoftLevel(NLog.LogLevel level)
        {
            // The cast relies on both enums having the same order: NLog Error has ordinal 4, which
            // becomes Microsoft LogLevel.Error (4); Info (2) becomes Information (2) and Off (6)
            // becomes None (6).
            return (Microsoft.Extensions.Logging.LogLevel)level.Ordinal;
        }
    }
}
