using AI.Domain.ScanSettings.Enums;
using MessagePack;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    /// <summary>
    /// Union tag 0 maps to ScanSettings. UserPackagePrefixes arrives as one string, not a
    /// collection.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface IJavaSettings : ISourceScanSettings
    {
        /// <summary>
        /// Параметры запуска Java.
        /// </summary>
        string JavaParameters { get; set; }

        /// <summary>
        /// Версия Java.
        /// </summary>
        JavaVersions JavaVersion { get; set; }

        /// <summary>
        /// Префиксы пакетов, считающихся целевыми в JAVA.
        /// </summary>
        string UserPackagePrefixes { get; set; }
    }
}
