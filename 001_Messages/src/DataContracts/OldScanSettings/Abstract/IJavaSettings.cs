/*
 * Adds Java run parameters, the Java version and user package prefixes to the source and common
 * scan settings.
 */
using MessagePack;

using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface IJavaSettings : ISourceScanSettings, ICommonSettings
    {
        public string JavaParameters { get; set; }

        public JavaVersions JavaVersion { get; set; }

        public string UserPackagePrefixes { get; set; }
    }
}
