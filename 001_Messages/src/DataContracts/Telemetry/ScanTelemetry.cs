/*
 * The top-level telemetry payload for one scan. It holds the settings snapshot, the result
 * statistics, the scan errors and the duration of each stage. It also carries host details (OS
 * description, process architecture, locale identifier and country name) and a timestamp.
 */
using System;
using System.Collections.Generic;
using Messages.DataContracts.ScanError.Abstract;

namespace Messages.DataContracts.Telemetry
{
    public class ScanTelemetry
    {
        public ScanSettingsTelemetry ScanSettingsTelemetry { get; set; }

        public ScanResultStatistic ScanResultStatistic { get; set; }

        public IEnumerable<Messages.DataContracts.ScanError.Abstract.ScanError> ScanErrors { get; set; }

        public IEnumerable<ScanStageTelemetry> ScanStagesTelemetry { get; set; }

        public string OSDescription { get; set; }

        public string ProcessArchitecture { get; set; }

        public string LCID { get; set; }

        public string CountryName { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
