using MessagePack;
using Messages.DataContracts.ScanSettings;
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// Settings copied into CSharpScanParameters for the .NET engine.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface ICSharpSettings : ISourceScanSettings
    {
        /// <summary>
        /// Selects how SolutionFile and WebSiteFolder are interpreted.
        /// </summary>
        DotNetProjectType ProjectType { get; set; }

        string SolutionFile { get; set; }

        /// <summary>
        /// Web site folder if solution is web
        /// </summary>
        string WebSiteFolder { get; set; }
    }
}
