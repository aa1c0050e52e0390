/*
 * Defines the exceptions the agent throws to end a run. ExitCodes.GetErrorExitCode finds each of
 * these types anywhere in a chain of inner or aggregated exceptions and maps it to an exit code.
 * EnvironmentExitException carries its code directly, while the other types carry only a message
 * and, for some, an inner exception.
 */
using System;
using AI.Common.PathUtils;

namespace AI.ScanAgent.Common.Exceptions
{
    /// <summary>
    /// Ends the run with the exit code it carries.
    /// </summary>
    public class EnvironmentExitException : Exception
    {
        /// <summary>
        /// Passes a null inner exception to the second constructor, so ExitCode is set in one
        /// place.
        /// </summary>
        public EnvironmentExitException(int exitCode) : this(exitCode, null) { }

        /// <summary>
        /// The message includes the code; for example, exit code 7 gives "Exit code 7".
        /// </summary>
        public EnvironmentExitException(int exitCode, Exception innerException) : base($"Exit code {exitCode}", innerException)
        {
            ExitCode = exitCode;
        }

        public int ExitCode { get; }
    }

    public class MyDirectoryNotFoundException : Exception
    {
        /// <summary>
        /// The path is formatted into the message through its string form.
        /// </summary>
        public MyDirectoryNotFoundException(SystemPath path) : base($"The \"{path}\" scan target is not found") { }
    }

    public class ProjectScanIsAlreadyRunningException : Exception
    {
        public ProjectScanIsAlreadyRunningException(string message) : base(message) { }
    }

    public class InvalidConfigurationException : Exception
    {
        public InvalidConfigurationException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    public class InvalidLogLevelException : Exception
    {
        public InvalidLogLevelException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class InvalidLicenseException : Exception
    {
        public InvalidLicenseException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    public class InvalidBlackBoxSettingsException : Exception
    {
        public InvalidBlackBoxSettingsException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class InvalidPoliciesException : Exception
    {
        public InvalidPoliciesException(string message) : base(message) { }
    }

    public class ProjectNotFoundException : Exception
    {
        public ProjectNotFoundException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    public class ProjectDeletedException : Exception
    {
        /// <summary>
        /// The message is fixed. GetErrorExitCode gives this exception the same code, 4, as
        /// ProjectNotFoundException.
        /// </summary>
        public ProjectDeletedException() : base("The project is deleted") { }
    }

    public class ScanDequeuedException : Exception
    {
        public ScanDequeuedException(string message) : base(message) { }
    }

    /// <summary>
    /// GetErrorExitCode treats this exception, ScanDequeuedException and any
    /// OperationCanceledException alike, returning 100.
    /// </summary>
    public class ScanStoppedException : Exception
    {
        public ScanStoppedException(string message) : base(message) { }
    }
}
