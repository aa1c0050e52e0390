/*
 * Java analyzer settings kept for telemetry: Java parameters, the target Java version, user
 * package prefixes held as one string, the unpacking and dependency-download switches, and the
 * analysis-method toggles.
 */
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.Telemetry
{
    public class JavaSettingsTelemetry
    {
        public string JavaParameters { get; set; }

        public JavaVersions JavaVersion { get; set; }

        public string UserPackagePrefixes { get; set; }

        public string CustomParameters { get; set; }

        public bool UnpackUserPackages { get; set; }

        public bool DownloadDependencies { get; set; }

        public bool UsePublicAnalysisMethod { get; set; }

        public bool UseEntryPointAnalysisMethod { get; set; }
    }
}
