using Messages.Infrascture;

namespace AI.Domain.Logging
{
    /// <summary>
    /// Where and how verbosely a service logs: to its file at FileLoggingLevel, and to the
    /// Elasticsearch and syslog targets when they are set.
    /// </summary>
    public class LoggerSettings
    {
        public LogLevel FileLoggingLevel { get; set; }

        public ElasticSearchTarget ElasticSearchTarget { get; set; }

        public SyslogTarget SyslogTarget { get; set; }
    }
}
