using AI.Domain.SettingsFile;
using AI.Enterprise.Models.ScanSettings;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace AI.ScanAgent.Common.ConfigurationOptions
{
    /// <summary>
    /// Builds the settings of a run from a project settings file laid over the scan settings the
    /// server holds for the project.
    /// </summary>
    public static class StartupParametersHelper
    {
        public static class PropertyNames
        {
            public const string ProjectName = "ProjectName";
        }

        /// <summary>
        /// Each value the file gives replaces the server's; arrays are replaced whole.
        /// </summary>
        public static AiprojSettingsFile CreateSlaveSettings(JObject startupParameters, ScanSettingsModel settingsModel, ILogger logger)
        {
            var settings = (JObject)settingsModel?.Settings?.DeepClone() ?? new JObject();
            settings.Merge(startupParameters, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            logger?.LogTrace("Settings of the run: {}", settings.ToString(Formatting.None));

            return settings.ToObject<AiprojSettingsFile>(JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } }));
        }
    }
}
