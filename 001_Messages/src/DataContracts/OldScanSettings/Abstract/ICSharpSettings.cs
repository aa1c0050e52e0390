using AI.Domain.ScanSettings.Enums;
using MessagePack;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    /// <summary>
    /// Union tag 0 maps to ScanSettings, so MessagePack reads this interface back as that class.
    /// </summary>
    [Union(0, typeof(ScanSettings))]

    public interface ICSharpSettings : ISourceScanSettings
    {
        /// <summary>
        /// Тип проекта.
        /// </summary>
        DotNetProjectType ProjectType { get; set; }

        /// <summary>
        /// Название .Net-решения.
        /// </summary>
        string SolutionFile { get; set; }

        /// <summary>
        /// Директория WebSite-проекта
        /// </summary>
        string WebSiteFolder { get; set; }
    }
}
