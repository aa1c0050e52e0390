using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace Logger.Common
{
    /// <summary>
    /// Adds string key/value properties and audit messages on top of ILogger, so an implementation
    /// can be passed anywhere a plain ILogger is expected while keeping its properties.
    /// </summary>
    public interface IConfiguredLogger : ILogger
    {
        /// <summary>
        /// get logger properties (one logger, one project won't change)
        /// </summary>
        IReadOnlyCollection<KeyValuePair<string, string>> GetProperties();

        /// <summary>
        /// try get one logger properties
        /// </summary>
        [return: MaybeNull]
        string TryGetProperty(string key);

        /// <summary>
        /// set logger properties
        /// </summary>
        void SetProperty(string key, string value);

        /// <summary>
        /// log an user action (for normal server, log more user action)
        /// </summary>
        void UserAction(string message);

        /// <summary>
        /// clone one logger for outer usage
        /// </summary>
        IConfiguredLogger Clone(string clonedLoggerName);
    }
}
