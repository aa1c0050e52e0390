/*
 * Records one scan stage and how long it took, for telemetry. The only constructor sets both
 * values together, and the stage is serialized by its enum name.
 */
using System;
using AI.Domain.Scan.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.Telemetry
{
    public class ScanStageTelemetry
    {
        public ScanStageTelemetry(Stage stage, TimeSpan stageDuration)
        {
            Stage = stage;
            StageDuration = stageDuration;
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public Stage Stage { get; set; }

        public TimeSpan StageDuration { get; set; }
    }
}
