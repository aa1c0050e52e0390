using System.Collections.Generic;
using System.Linq;
using NLog.Config;
using NLog.Targets.Wrappers;

namespace NLog.Configuration
{
    /// <summary>
    /// Provides common nlog extension methods and constatns.
    /// </summary>
    public static class NLogExtensions
    {
        /// <summary>
        /// Gets all rules recursively.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <returns></returns>
        public static IEnumerable<LoggingRule> GetAllRules(this LoggingConfiguration configuration)
        {
            //Search logging rules recursively
            IList<LoggingRule> rules = configuration.LoggingRules;
            // The loop ends when a level has no child rules; an empty configuration yields
            // nothing.
            while (rules.Any())
            {
                // Rules are yielded lazily, so the configuration is read as the caller enumerates.
                foreach (LoggingRule rule in rules)
                    yield return rule;
                // Each pass collects the next depth's child rules into a new list, so the result
                // is breadth-first: every top-level rule, then every rule one level down, and so
                // on. The list is materialized before the next pass, so the previous level is not
                // re-evaluated lazily.
                rules = rules.SelectMany(x => x.ChildRules).ToList();
            }
        }
    }

    /// <summary>
    /// Defines common logger properties.
    /// </summary>
    public static class LoggerProperties
    {
        /// <summary>
        /// Log file directory variable name for log configuration file.
        /// </summary>
        public const string LogDirectory = "logDir";

        /// <summary>
        /// Job name variable name for log configuration file.
        /// </summary>
        public const string JobName = "jobName";

        /// <summary>
        /// Job relative path name variable name for log configuration file.
        /// </summary>
        public const string RelativeDirectory = "relativePath";

    }
}
