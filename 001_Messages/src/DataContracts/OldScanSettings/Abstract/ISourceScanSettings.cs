/*
 * Adds the source-analysis switches to the common settings: unpacking user packages, downloading
 * dependencies, building the graph, and the public-method and entry-point analysis modes.
 */
using MessagePack;

using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface ISourceScanSettings : ICommonSettings
    {
        public bool IsUnpackUserPackages { get; set; }

        public bool IsDownloadDependencies { get; set; }
        
        public bool IsGraphEnabled { get; set; }
        
        public bool IsUsePublicAnalysisMethod { get; set; }

        public bool IsUseEntryAnalysisPoint { get; set; }
    }
}
