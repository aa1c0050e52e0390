/*
 * Declares a logging contract that extends the Microsoft.Extensions.Logging logger with per-level
 * enabled flags, level-named write methods, a property dictionary and cloning under a new name.
 */
using System;
using System.Collections.Generic;

namespace Logger.Common
{
    public interface ILogger : Microsoft.Extensions.Logging.ILogger
    {
        /// <summary>
        /// One flag for each of the six levels named by the write methods below.
        /// </summary>
        bool IsTraceEnabled { get; }
        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarnEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }

        IDictionary<string, object> Properties { get; }
        /// <summary>
        /// Every write method takes force, which defaults to false when callers omit it.
        /// </summary>
        void Trace(string message, bool force = false);
        void Debug(string message, bool force = false);
        void Debug(Exception ex, string message, bool force = false);
        void Warn(string message, bool force = false);
        void Error(string message, bool force = false);
        void Error(Exception ex, bool force = false);
        void Error(Exception ex, string message, bool force = false);
        void Fatal(string message, bool force = false);
        void Fatal(Exception ex, string message, bool force = false);
        void Info(string message, bool force = false);
        void UserAction(string message, bool force = false);
        /// <summary>
        /// Returns this same interface, so the copy keeps the extended members.
        /// </summary>
        ILogger Clone(string clonnedLoggerName);

        bool IsExtensivelyLog { get; }
    }
}
