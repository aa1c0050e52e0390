/*
 * Names the process exit codes and turns a failure into one of them. GetErrorExitCode checks an
 * exception chain against a fixed list of types in order and returns the code of the first match.
 * GetDescription and GetLogLevel then give the text and log level for any code, including literal
 * codes that neither enum names. Several AI_SCANAGENT_EXIT_CODE members are defined from ExitCode
 * members, so the two enums share those numbers.
 */
using System;
using System.Net.Http;
using AI.Domain.Exceptions;
using AI.ScanAgent.Common.Exceptions;
using Messages.Exceptions;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Common
{
    /// <summary>
    /// Exit codes of the agent's start: the single-instance check, settings, token and version.
    /// </summary>
    public enum AI_SCANAGENT_EXIT_CODE
    {
        /// <summary>
        /// The only negative code; GetDescription reports it as another instance already running.
        /// </summary>
        COMMON_ANOTHER_PROCESS_EXISTS = -1,
        COMMON_OK = 0,
        COMMON_AGENT_FAILED_TO_CONNECT_TO_SERVER = ExitCode.InvalidServerAddress,
        COMMON_FAILED_TO_GET_LICENSE = ExitCode.InvalidLicense,
        /// <summary>
        /// 27 has no ExitCode member, so GetDescription refers to it through this enum.
        /// </summary>
        UPDATE_SCANAGENT_NOT_ACTUAL = 27,
        COMMON_SERVER_AUTHENTICATION_ERROR_401 = ExitCode.NotAuthorized,
        /// <summary>
        /// Equals ExitCode.ScanStopped (100) by value, though it is not defined from it.
        /// </summary>
        COMMON_SCAN_STOPPED_BY_USER = 100,
        /// <summary>
        /// Has the same value, 1000, as ExitCode.UnhandledException, so the parse-error branch of
        /// GetErrorExitCode returns the same number as its fallback.
        /// </summary>
        PARAMS_PARSING_ERROR = ExitCode.UnhandledException,
    }

    public static class ExitCodes
    {
        /// <summary>
        /// Literal arms such as 6, 8 or 60 are codes that no enum here names. Any code not listed,
        /// 1000 included, gives "Unexpected error".
        /// </summary>
        public static string GetDescription(int exitCode) => exitCode switch
        {
            (int)ExitCode.Ok => "Success",
            (int)AI_SCANAGENT_EXIT_CODE.COMMON_ANOTHER_PROCESS_EXISTS => "Another instance is already running",
            (int)ExitCode.ProjectNotFound => "The project is not found",
            (int)ExitCode.ScanTargetNotFound => "The scan target is not found",
            6 => "The scan finished with errors",
            (int)ExitCode.InvalidConfiguration => "Invalid configuration",
            8 => "The project settings file is not found",
            9 => "The reports folder is not set",
            10 => "The security policy is not met",
            11 => "The report template is not found",
            (int)ExitCode.IncompatibleAiprojVersion => "Incompatible project settings version",
            (int)ExitCode.AiprojectContentError => "Invalid project settings",
            18 => "The scan core crashed",
            19 => "The scan core is not found",
            (int)ExitCode.InvalidServerAddress => "The server is not available",
            (int)ExitCode.InvalidLicense => "Invalid license",
            (int)AI_SCANAGENT_EXIT_CODE.UPDATE_SCANAGENT_NOT_ACTUAL => "The version is out of date",
            28 => "No active scan agents are found",
            (int)ExitCode.NotAuthorized => "Not authorized",
            (int)ExitCode.InvalidPolicies => "Invalid security policies",
            (int)ExitCode.ActiveScanError => "The project scan is already running",
            34 => "No scan modules are selected",
            40 => "The file exclusions file is not readable",
            60 => "The scan finished with errors and the security policy is not met",
            (int)ExitCode.ScanStopped => "The scan is stopped",
            _ => "Unexpected error",
        };

        /// <summary>
        /// Only 0 logs as information and only 100 as a warning; every other code, -1 included,
        /// logs as an error.
        /// </summary>
        public static LogLevel GetLogLevel(int exitCode) => exitCode switch
        {
            (int)ExitCode.Ok => LogLevel.Information,
            (int)ExitCode.ScanStopped => LogLevel.Warning,
            _ => LogLevel.Error,
        };

        /// <summary>
        /// The exit code of a failure, read from the exception or one it wraps.
        /// </summary>
        public static int GetErrorExitCode(this Exception exception)
        {
            // Checked first, so an explicit exit code wins over anything else in the same chain.
            // For example, an EnvironmentExitException(7) wrapping an HttpRequestException gives
            // 7, not 25.
            if (exception.TryGetExceptionOfType(out EnvironmentExitException environmentExit))
                return environmentExit.ExitCode;

            // Cancellation is tested before the connection and authorization checks. A canceled
            // call whose chain also holds an HttpRequestException therefore yields 100.
            if (exception.IsCanceledException() || exception.IsExceptionOfType<ScanStoppedException, ScanDequeuedException>())
                return (int)ExitCode.ScanStopped;

            if (exception.IsExceptionOfType<InvalidServerUriException, HttpRequestException>())
                return (int)ExitCode.InvalidServerAddress;

            // Any UnauthorizedAccessException in the chain gives 29, whatever raised it.
            if (exception.IsExceptionOfType<UnauthorizedAccessException, SecurityTokenException>() || exception.TryGetExceptionOfType(out InvalidAccessTokenException _))
                return (int)ExitCode.NotAuthorized;

            // A deleted project is reported the same way as a missing one, with code 4.
            if (exception.IsExceptionOfType<ProjectNotFoundException, ProjectDeletedException>())
                return (int)ExitCode.ProjectNotFound;

            if (exception.TryGetExceptionOfType(out MyDirectoryNotFoundException _))
                return (int)ExitCode.ScanTargetNotFound;

            if (exception.TryGetExceptionOfType(out InvalidConfigurationException _))
                return (int)ExitCode.InvalidConfiguration;

            if (exception.TryGetExceptionOfType(out InvalidProjectSettingsVersionException _))
                return (int)ExitCode.IncompatibleAiprojVersion;

            // Both settings-content failures map to 13.
            if (exception.IsExceptionOfType<InvalidSettingsException, InvalidBlackBoxSettingsException>())
                return (int)ExitCode.AiprojectContentError;

            if (exception.TryGetExceptionOfType(out InvalidLicenseException _))
                return (int)ExitCode.InvalidLicense;

            if (exception.TryGetExceptionOfType(out InvalidPoliciesException _))
                return (int)ExitCode.InvalidPolicies;

            if (exception.TryGetExceptionOfType(out ProjectScanIsAlreadyRunningException _))
                return (int)ExitCode.ActiveScanError;

            // Bad option values: a malformed id, JSON or log level.
            if (exception.IsExceptionOfType<FormatException, JsonException>() || exception.TryGetExceptionOfType(out InvalidLogLevelException _))
                return (int)AI_SCANAGENT_EXIT_CODE.PARAMS_PARSING_ERROR;

            // Reached when no listed type occurs anywhere in the chain. A null exception also ends
            // here, because flattening null yields nothing.
            return (int)ExitCode.UnhandledException;
        }
    }
}

namespace AI.ScanAgent.Common.Exceptions
{
    /// <summary>
    /// Exit codes of the jobs; the numbers the processors return as literals have their names here.
    /// </summary>
    public enum ExitCode
    {
        Ok = 0,
        ProjectNotFound = 4,
        ScanTargetNotFound = 5,
        InvalidConfiguration = 7,
        IncompatibleAiprojVersion = 12,
        AiprojectContentError = 13,
        /// <summary>
        /// 25 and 26 are reused by AI_SCANAGENT_EXIT_CODE for its server and license members.
        /// </summary>
        InvalidServerAddress = 25,
        InvalidLicense = 26,
        NotAuthorized = 29,
        InvalidPolicies = 30,
        ActiveScanError = 31,
        ScanStopped = 100,
        /// <summary>
        /// The fallback of GetErrorExitCode; GetDescription has no arm for 1000 and reports it as
        /// "Unexpected error".
        /// </summary>
        UnhandledException = 1000,
    }
}
