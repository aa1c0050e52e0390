/*
 * Adds trace-level object dumps to any ILogger and provides a decorator that reshapes messages
 * before a wrapped logger receives them. Dump serializes the data to JSON and appends it to the
 * log arguments or message. LoggerMessageWrapper forwards every call to its base logger, rewriting
 * only the formatted text.
 */
using System;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Utilities.Serialization.Json.Resolvers;

namespace Logger.Common
{
    public static class LoggerExtensions
    {
        /// <summary>
        /// Shared by all Dump calls; the resolver decides which members are left out of the JSON.
        /// </summary>
        private static readonly JsonSerializerSettings _jsonSettings = new()
        {
            ContractResolver = new JsonTraceIgnoreResolver(),
        };

        private const string DefaultDumpMessage = "Object dump: ";

        public static void Dump<T>(this ILogger logger, T data)
        {
            Dump(logger, DefaultDumpMessage, data, null);
        }

        public static void Dump<T>(this ILogger logger, string message, T data, params object[] args)
        {
            // Checked first so serialization is skipped whenever Trace output is off.
            if (!logger.IsEnabled(LogLevel.Trace))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException(message);
            }

            string? jsonString;

            try
            {
                jsonString = data != null ? JsonConvert.SerializeObject(data, _jsonSettings) : null;
                // Null data or a whitespace-only result is logged as "{EMPTY}".
                jsonString = !string.IsNullOrWhiteSpace(jsonString) ? jsonString : "{EMPTY}";
            }
            catch (Exception ex)
            {
                // On a serialization failure, the message is still logged without the JSON, then
                // the error is logged with the data's runtime type.
                logger.LogTrace(message, args);
                logger.LogError(ex, "Cannot serialize object of type {}", data?.GetType());
                return;
            }

            if (args != null && args.Length > 0)
            {
                // The JSON becomes the last argument, so the template needs one placeholder more
                // than args; args [5] becomes [5, json].
                var newArgs = new object[args.Length + 1];
                args.CopyTo(newArgs, 0);
                newArgs[args.Length] = jsonString;
                args = newArgs;
            }

            if (args != null && args.Length > 0)
            {
                logger.LogTrace(message, args);
            }
            else
            {
                // With no args, the message and the JSON are passed as the two values of a fixed
                // template.
                logger.LogTrace("{} {}", message, jsonString);
            }
        }
    }
    public class LoggerMessageWrapper : ILogger
    {
        private readonly ILogger _baseLogger;
        private readonly string _format;

        public LoggerMessageWrapper(ILogger baseLogger, string format)
        {
            _baseLogger = baseLogger;
            _format = format;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // The base logger's formatter is wrapped, so with format "[Job] {0}" the message
            // "done" becomes "[Job] done".
            _baseLogger.Log(logLevel, eventId, state, exception, (s, e)=>WrapMessage(formatter(s,e)));
        }
        private string WrapMessage(string message)
        {
            return string.Format(_format, message);
        }
        public bool IsEnabled(LogLevel logLevel)
        {
            return _baseLogger.IsEnabled(logLevel);
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return _baseLogger.BeginScope(state);
        }
    }
}
