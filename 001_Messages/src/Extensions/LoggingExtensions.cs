/*
 * Maps a LogOptions object onto a LoggerSettings contract, copying the log level and passing the
 * Elasticsearch and syslog targets across only when they are set.
 */
using AI.Domain.Logging;

using Messages.Infrastructure.Configuration;

namespace Messages.Extensions;

public static class LoggingExtensions
{
	/// <summary>
	///     Преобразование настроек в контракты
	/// </summary>
	/// <param name="logOptions">Настройки</param>
	public static LoggerSettings ConvertToLoggingContract(this LogOptions logOptions)
	{
		// A null options object yields null, not an empty contract.
		if (logOptions == null)
		{ return null; }

		var result = new LoggerSettings
		{ FileLoggingLevel = logOptions.LogLevel };

		if (logOptions.ElasticSearchSettings != null) { result.ElasticSearchTarget = logOptions.ElasticSearchSettings; }

		if (logOptions.SyslogSettings != null) { result.SyslogTarget = logOptions.SyslogSettings; }

		return result;
	}
}
