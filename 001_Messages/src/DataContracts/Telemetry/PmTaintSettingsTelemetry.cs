/*
 * PmTaint settings kept for telemetry: whether custom PmRules are used, taint analysis, the two
 * analysis-method switches, and extra parameters.
 */
namespace Messages.DataContracts.Telemetry
{
    public class PmTaintSettingsTelemetry
    {
        public bool UseCustomPmRules { get; set; }

        public bool UseTaintAnalysis { get; set; }

        public bool UsePublicAnalysisMethod { get; set; }

        public bool UseEntryPointAnalysisMethod { get; set; }

        public string CustomParameters { get; set; }
    }
}
