/*
 * Bundles the log level, a verbosity flag and two log-target settings, serialized by MessagePack
 * as a map.
 */
using MessagePack;
using AI.Domain.Logging;
using LogLevel = Messages.Infrascture.LogLevel;

namespace Messages.Infrastructure.Configuration
{
    [MessagePackObject]
    public sealed class LogOptions
    {
        [Key("LogLevel")]
        public LogLevel LogLevel { get; set; }

        [Key("IsExtensively")]
        public bool IsExtensively { get; set; }

        [Key("ElasticSearchSettings")]
        public ElasticSearchTarget ElasticSearchSettings { get; set; }

        /// <summary>
        /// This key starts in lowercase, unlike the others, so peers must match this exact
        /// spelling.
        /// </summary>
        [Key("syslogSettings")]
        public SyslogTarget SyslogSettings { get; set; }
    }
}
