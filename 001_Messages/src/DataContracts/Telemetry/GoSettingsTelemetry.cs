/*
 * Go analyzer settings kept for telemetry: extra parameters plus the public and entry-point
 * analysis-method switches.
 */
using AI.Domain.ScanSettings;

namespace Messages.DataContracts.Telemetry
{
    public class GoSettingsTelemetry
    {
        public string CustomParameters { get; set; }

        public bool UsePublicAnalysisMethod { get; set; }

        public bool UseEntryPointAnalysisMethod { get; set; }
    }
}
