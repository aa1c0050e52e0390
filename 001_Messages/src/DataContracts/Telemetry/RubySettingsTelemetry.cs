/*
 * Ruby analyzer settings kept for telemetry: extra parameters and the two analysis-method
 * switches.
 */
namespace Messages.DataContracts.Telemetry
{
    public class RubySettingsTelemetry
    {
        public string CustomParameters { get; set; }

        public bool UsePublicAnalysisMethod { get; set; }

        public bool UseEntryPointAnalysisMethod { get; set; }
    }
}
