/*
 * Java-specific scan options, extending the source-scan settings with launch parameters, target
 * Java version and user package prefixes.
 */
using MessagePack;
using Messages.DataContracts.ScanSettings;
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface IJavaSettings : ISourceScanSettings
    {
        string JavaParameters { get; set; }

        JavaVersions JavaVersion { get; set; }

        string UserPackagePrefixes { get; set; }
    }
}
