/*
 * Records the black-box scan settings for telemetry. Newtonsoft writes the level and scope enums
 * as their names, not their numbers, and custom headers are kept as a list of string arrays.
 */
using System.Collections.Generic;
using AI.Domain.ScanSettings;
using AI.Domain.ScanSettings.BlackBox.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Messages.Serialization.JsonConverters;

namespace Messages.DataContracts.Telemetry
{
    public class BlackBoxSettingsTelemetry
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public BlackBoxScanLevel Level { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ScanScope ScanScope { get; set; }

        public List<string[]> CustomHeaders { get; set; }
    }
}
