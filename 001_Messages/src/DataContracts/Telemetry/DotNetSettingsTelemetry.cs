/*
 * .NET analyzer settings kept for telemetry: the project type, free-form extra parameters, the
 * dependency-download switch, and the public and entry-point analysis-method switches.
 */
using AI.Domain.ScanSettings;
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.Telemetry
{
    public class DotNetSettingsTelemetry
    {
        public DotNetProjectType ProjectType { get; set; }

        public string CustomParameters { get; set; }

        public bool DownloadDependencies { get; set; }

        public bool UsePublicAnalysisMethod { get; set; }

        public bool UseEntryPointAnalysisMethod { get; set; }
    }
}
