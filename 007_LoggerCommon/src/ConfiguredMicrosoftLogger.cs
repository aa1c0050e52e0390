using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace Logger.Common
{
    /// <summary>
    /// custom logger wrap microsoft's logger.
    /// </summary>
    public class ConfiguredMicrosoftLogger : IConfiguredLogger
    {
        private readonly ILogger? _logger;
        /// <summary>
        /// Keys are compared case-sensitively, and setting an existing key replaces its value.
        /// </summary>
        private readonly Dictionary<string, string> _properties;
        private readonly string? _userActionPrefix;

        public ConfiguredMicrosoftLogger(ILogger? logger, string? userActionPrefix = null)
        {
            // A null logger is rejected here, so every instance wraps an actual logger.
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _properties = new Dictionary<string, string>();
            _userActionPrefix = userActionPrefix;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception,
            Func<TState, Exception?, string> formatter)
        {
            _logger?.Log(logLevel, eventId, state, exception, formatter);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return _logger?.IsEnabled(logLevel) ?? false;
        }

        public IDisposable? BeginScope<TState>(TState state)
        {
            return _logger?.BeginScope(state);
        }

        public IReadOnlyCollection<KeyValuePair<string, string>> GetProperties()
        {
            // The live dictionary is returned, not a copy, so later SetProperty calls show through
            // it.
            return _properties;
        }

        public string? TryGetProperty(string key)
        {
            // A missing key gives null rather than throwing.
            return _properties.TryGetValue(key, out var value) ? value : null;
        }


        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        /// <summary>
        /// For web lile logger, we need to log when user action
        /// this is the only line for all web loggers to add for audit control
        /// </summary>
        public void UserAction(string message)
        {
            // With no prefix configured (null or empty), user actions are not logged at all.
            if (!string.IsNullOrEmpty(_userActionPrefix))
            {
                // Written at Information level; for example, prefix "UA:" and message "login" log
                // "UA:login".
                this.LogInformation($"{_userActionPrefix}{message}");
            }
        }

        /// <summary>
        /// clone this logger, for http logger, each http request can clone it self to an individual logger
        /// </summary>
        public IConfiguredLogger Clone(string clonedLoggerName)
        {
            var newLogger = new ConfiguredMicrosoftLogger(_logger, _userActionPrefix);
            // Properties go into the new instance's own dictionary, so later changes on either
            // logger don't affect the other.
            foreach (var kv in _properties)
            {
                newLogger.SetProperty(kv.Key, kv.Value);
            }

            return newLogger;
        }

        /// <summary>
        /// Only the presence of the key counts; its value is ignored.
        /// </summary>
        public bool IsExtensivelyLog => _properties.ContainsKey("IsExtensivelyLog");
    }
}
