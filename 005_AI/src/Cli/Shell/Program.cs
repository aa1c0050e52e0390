/*
 * Entry point of a single-instance command-line scanner. It takes a global named mutex, parses the
 * arguments into AisaCommands, and then does one of three things: prints the version, only saves
 * server connection settings, or runs a scan. A scan optionally saves the settings, builds the DI
 * container, refreshes the access token, checks that the client version is current, and hands
 * ScanProcessor to ScanConsoleRunner. Exceptions become numeric exit codes, and an
 * EnvironmentExitException supplies its own code. NLog is shut down however the parsed-arguments
 * branch ends.
 */
using AI.Cli.Shell.Configuration;
using AI.Cli.Shell.Helpers;
using AI.Cli.Shell.Services;
using AI.Common;
using AI.Common.BaseScanAgent;
using AI.Common.Exceptions;
using AI.Common.Interfaces;
using AI.Common.Options;
using CommandLine;
using CommandLine.Text;
using Messages.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NLog;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common.Extensions;
using LogLevel = NLog.LogLevel;

namespace AI.Cli.Shell
{
    internal static class Program
    {
        const string AppName = "aic_light";

        /// <summary>
        /// The "Global\" prefix puts the mutex in the Windows machine-wide namespace, so a launch
        /// from another session sees the same instance.
        /// </summary>
        private const string MutexName = @"Global\" + AppName + "_instance";


        private static async Task<int> Main(string[] args)
        {
            var isNewInstance = false;

#pragma warning disable CA1416 // Проверка совместимости платформы
            // isNewInstance comes back false when the named mutex already exists. The using
            // declaration holds the handle until Main returns, so the guard lasts for the whole
            // run.
            using var mutex = new Mutex(true, MutexName, out isNewInstance);
#pragma warning restore CA1416 // Проверка совместимости платформы

            if (!isNewInstance)
            {
                mutex.Dispose();
                Console.WriteLine("Another instance is already running");
                Console.WriteLine($"Exit code: {(int)ErrorExitCodes.AnotherAppInstance}");
                return (int)ErrorExitCodes.AnotherAppInstance;
            }

            // Ctrl+C ends the process from inside the handler with the UserCancellation code, so
            // no cancellation is passed to the running scan.
            Console.CancelKeyPress += (o, _) =>
            {
                Console.WriteLine($"Exit code: {(int)ErrorExitCodes.UserCancellation}");
                Environment.Exit((int)ErrorExitCodes.UserCancellation);
            };

            // A single empty or whitespace-only argument rejects the whole command line, and the
            // return value is the UserCancellation code rather than the parse-error code.
            if (args.Any(string.IsNullOrWhiteSpace))
            {
                Console.WriteLine("Specify the arguments");
                return (int)ErrorExitCodes.UserCancellation;
            }

            // Unknown options make parsing fail with UnknownOptionError, which the error branch
            // reports. HelpWriter is null so the library prints nothing itself and the error
            // branch writes help. AutoHelp turns --help into a help error that IsHelp detects.
            var parser = new Parser(settings =>
            {
                settings.EnableDashDash = true;
                settings.IgnoreUnknownArguments = false;
                settings.CaseInsensitiveEnumValues = true;
                settings.AutoHelp = true;
                settings.AutoVersion = false;
                settings.HelpWriter = null;
            });
            var parserResult = parser.ParseArguments<AisaCommands>(args);

            // MapResult calls the first lambda with the parsed options on success and the second
            // with the error list on failure; both produce the exit code as Task<int>.
            return await parserResult.MapResult(
                async parameter =>
                {
                    const int DefaultExitCode = 1000;
                    // The logger stays null until the scan path creates it, and TryLog falls back
                    // to the NLog class logger while it is null.
                    var logger = (ILogger) null;
                    try
                    {
                        // There are three layers. The innermost try turns scan failures into a
                        // printed exit code, the middle one catches anything thrown by that
                        // handling, and the outer finally flushes logging.
                        try
                        {
                            var exitCode = DefaultExitCode;
                            try
                            {
                                if (parameter.Version)
                                {
                                    OutputVersion();
                                    return (int) ErrorExitCodes.Success;
                                }

                                // With the set-settings flag plus both a URI and a token, the
                                // settings are stored and no scan runs. If either value is
                                // missing, control falls through to the scan branch.
                                if (parameter.SetSettings && !string.IsNullOrEmpty(parameter.ServerUri) && !string.IsNullOrEmpty(parameter.AccessToken))
                                {
                                    exitCode = SetSettings(parameter.ServerUri, parameter.AccessToken);
                                }
                                else
                                {
                                    // Without the flag, credentials that were supplied are saved
                                    // before scanning, and a non-zero result stops the run before
                                    // any connection is made.
                                    if (!string.IsNullOrEmpty(parameter.ServerUri) && !string.IsNullOrEmpty(parameter.AccessToken))
                                    {
                                        exitCode = SetSettings(parameter.ServerUri, parameter.AccessToken);
                                        if (exitCode != 0) return exitCode;
                                    }

                                    ScanConsoleRunner.PrepareAisa(args);
                                    // A reports folder without formats defaults the format to
                                    // html; for example, a folder "out" with no reports value
                                    // becomes Reports = "html".
                                    if(!string.IsNullOrEmpty(parameter.ReportsFolder) && string.IsNullOrEmpty(parameter.Reports))
                                        parameter.Reports = "html";
                                    IServiceProvider container = ServiceProviderHelper.BuildDi(parameter.LogLevel, true);

                                    var apiFacade = container.GetRequiredService<ApiClientFacade>();

                                    // The token refresh is the first server call, so it doubles as
                                    // the credential and connectivity check. Catch order matters:
                                    // the general Exception handler must stay last or it would
                                    // take the two specific cases.
                                    try
                                    {
                                        await apiFacade.RefreshTokenAsync();
                                    }
                                    catch (UnauthorizedAccessException)
                                    {
                                        Console.WriteLine("Invalid access token");
                                        Console.WriteLine($@"Exit code:{(int)ErrorExitCodes.FailedAuthentication}");
                                        return (int)ErrorExitCodes.FailedAuthentication;
                                    }
                                    catch (InvalidOperationException)
                                    {
                                        Console.WriteLine("Failed to connect to the server");
                                        Console.WriteLine($"Exit code: {(int)ErrorExitCodes.InvalidServerUri}");
                                        return (int)ErrorExitCodes.InvalidServerUri;
                                    }
                                    catch (Exception)
                                    {
                                        Console.WriteLine("Failed to refresh access token");
                                        Console.WriteLine($"Exit code: {(int)ErrorExitCodes.FailedAuthentication}");
                                        return (int)ErrorExitCodes.FailedAuthentication;
                                    }

                                    // The version check runs only after authentication succeeds,
                                    // because it needs the refreshed token.
                                    var isCurrentVersionActual = await container.GetRequiredService<IVersionCheckService>().CurrentVersionIsActualAsync();
                                    if (!isCurrentVersionActual)
                                    {
                                        Console.WriteLine("The version is out of date. Update the application");
                                        Console.WriteLine($"Exit code: {(int)ErrorExitCodes.OldApplicationVersion}");

                                        return (int)ErrorExitCodes.OldApplicationVersion;
                                    }

                                    // Resolving ScanProcessor runs its constructor, which creates
                                    // the notification client on the shared ApiClientFacade.
                                    var scanProcessor = container.GetRequiredService<ScanProcessor>();
                                    bool needSkipRestoreSources = parameter.NeedRestoreSources;
                                    var loggerFactory = container.GetRequiredService<ILoggerFactory>();
                                    // From here on, failures are logged through the DI logger
                                    // instead of the NLog fallback.
                                    logger = loggerFactory.CreateLogger(nameof(ScanConsoleRunner));
                                    return await ScanConsoleRunner.RunAsync(scanProcessor, needSkipRestoreSources, logger);
                                }
                            }
                            catch (Exception e) when (e.TryGetExceptionOfType<EnvironmentExitException>(out var environmentExitException))
                            {
                                // When the extension finds an EnvironmentExitException, that
                                // exception's exit code is used without printing its message.
                                exitCode = environmentExitException.ExitCode;
                            }
                            catch (Exception e)
                            {
                                // Other failures take their code from GetErrorExitCode, and the
                                // message is printed and logged at Error.
                                exitCode = e.GetErrorExitCode();

                                Console.WriteLine(e.Message);
                                TryLog(null, e, logger, LogLevel.Error);
                            }

                            // Only the settings-only path and the caught exceptions reach this
                            // line; the scan path returns RunAsync's code directly without
                            // printing it.
                            Console.WriteLine($"Exit code:{exitCode}");
                            return exitCode;
                        }
                        catch (Exception e) when (e.TryGetExceptionOfType<EnvironmentExitException>(out var environmentExitException))
                        {
                            // This handles exceptions thrown from the inner catch blocks. An inner
                            // exception is logged, and the wrapped exit code is returned without
                            // printing.
                            if (environmentExitException.InnerException != null)
                            {
                                TryLog(null, environmentExitException.InnerException, logger, LogLevel.Error);
                            }
                            return environmentExitException.ExitCode;
                        }
                        catch (Exception e)
                        {
                            // Anything else is logged at Warn through NLog, and the run ends with
                            // DefaultExitCode (1000).
                            TryLog("Unknown error", e, null, LogLevel.Warn);
                            return DefaultExitCode;
                        }
                    }
                    finally
                    {
                        // The finally flushes and closes NLog targets on every exit from this
                        // lambda, including the early returns.
                        LogManager.Shutdown();
                    }
                },
                errors =>
                {
                    // Help output is wrapped to 80 columns, and a help request exits with 0.
                    if (errors.IsHelp())
                    {
                        Console.WriteLine(HelpText.AutoBuild(parserResult, h =>
                        {
                            h.AutoHelp = true;
                            h.AutoVersion = false;
                            return HelpText.DefaultParsingErrorsHandler(parserResult, h);
                        }, 80));
                        return Task.FromResult(0);
                    }

                    Console.WriteLine("Argument parsing error");
                    // Unknown options are listed under a separate heading; if there are none,
                    // every parse error is printed as is.
                    var invalidArguments = errors.Where(error => error is UnknownOptionError).ToList();

                    if (invalidArguments.IsEmpty())
                    {
                        errors.ToList().ForEach(Console.WriteLine);
                    }
                    else
                    {
                        Console.WriteLine("Invalid arguments:");
                        invalidArguments.ForEach(error => Console.WriteLine(error.ToString()));
                    }

                    // Any parse failure other than help returns InvalidApplicationExitCode.
                    return Task.FromResult((int)ErrorExitCodes.InvalidApplicationExitCode);
                });
        }

        /// <summary>
        /// A separate container built at "info" level supplies the client version. When
        /// ClientVersion or its Version is null, the executing assembly's version is printed
        /// instead.
        /// </summary>
        private static void OutputVersion()
        {
            var version = ServiceProviderHelper.BuildDi("info", false)
                              .GetRequiredService<IVersionProvider>()
                              .ClientVersion?.Version
                          ?? Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Console.WriteLine(version);
        }

        /// <summary>
        /// Validates the connection settings and then persists them under the key
        /// "ServerConnectSettings". It returns 0 on success or a mapped exit code on failure. The
        /// DifferentServerUrl error is rethrown so that Main's handlers print its message and
        /// return its code.
        /// </summary>
        private static int SetSettings(string serverUri, string accessToken)
        {
            try
            {
                var serverConnectSettings = new ServerConnectSettings
                {
                    AccessToken = accessToken,
                    EnterpriseApiUri = serverUri
                };
                ConfigurationHelper.ValidateConnectSettings(serverConnectSettings);
                ConfigurationHelper.SetUserAppSettingValue(nameof(ServerConnectSettings), serverConnectSettings);
            }
            catch (Exception e)
            {
                var resultCode = e.GetErrorExitCode();
                if (resultCode == (int)ErrorExitCodes.DifferentServerUrl)
                {
                    throw;
                }
                TryLog("Failed to apply the settings", e, null, LogLevel.Warn);
                return resultCode;
            }
            return 0;
        }

        /// <summary>
        /// Uses the given Microsoft logger if there is one, otherwise the NLog class logger. A
        /// failure while logging is printed to the console instead of propagating, so it cannot
        /// change the exit code.
        /// </summary>
        private static void TryLog(string message = null, Exception exception = null, ILogger logger = null, LogLevel logLevel = null)
        {
            try
            {
                if (logger != null)
                {
                    logger.Log(NlogLevelToMicrosoftLevel(logLevel), exception, message);
                }
                else
                {
                    var nlogger = LogManager.GetCurrentClassLogger();
                    nlogger.Log(logLevel, exception, message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// NLog ordinals Trace..Off (0..6) line up with Microsoft LogLevel Trace..None (0..6), so a
        /// direct cast converts them; for example, Warn with ordinal 3 becomes Warning (3).
        /// </summary>
        private static Microsoft.Extensions.Logging.LogLevel NlogLevelToMicrosoftLevel(LogLevel level)
        {
            return (Microsoft.Extensions.Logging.LogLevel) level.Ordinal;
        }
    }
}
