/*
 * Python analyzer settings kept for telemetry: extra parameters, dependency download, and the
 * public and entry-point analysis-method switches.
 */
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.Telemetry
{
    public class PythonSettingsTelemetry
    {
        public string CustomParameters { get; set; }

        public bool DownloadDependencies { get; set; }

        public bool UsePublicAnalysisMethod { get; set; }

        public bool UseEntryPointAnalysisMethod { get; set; }
    }
}
