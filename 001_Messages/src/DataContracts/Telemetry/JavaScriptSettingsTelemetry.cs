/*
 * JavaScript analyzer settings kept for telemetry: extra parameters, dependency download, the two
 * analysis-method switches, and the taint and JSA analysis toggles.
 */
using AI.Domain.ScanSettings;

namespace Messages.DataContracts.Telemetry
{
    public class JavaScriptSettingsTelemetry
    {
        public string CustomParameters { get; set; }

        public bool DownloadDependencies { get; set; }

        public bool UsePublicAnalysisMethod { get; set; }

        public bool UseEntryPointAnalysisMethod { get; set; }

        public bool UseTaintAnalysis { get; set; }

        public bool UseJsaAnalysis { get; set; }
    }
}
