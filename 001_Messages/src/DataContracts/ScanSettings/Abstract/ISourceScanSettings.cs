using MessagePack;
using Messages.DataContracts.ScanSettings;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// Source-code settings shared by the language-specific interfaces.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface ISourceScanSettings : ICommonSettings   
    {
        /// <summary>
        /// External libraries of binary user packages that contain only "corporate" code
        /// </summary>
        bool IsUnpackUserPackages { get; set; }

        /// <summary>
        /// Search for external libraries become dependencies on official repository (Maven, .Net Framework, npm, PyPi) and to download them for scan
        /// </summary>
        bool IsDownloadDependencies { get; set; }

        /// <summary>
        /// Call model for better POR
        /// </summary>
        bool IsGraphEnabled { get; set; }

        /// <summary>
        /// Analyze public methods, that wouldn't be used, because Java/C# entry points find a full way
        /// </summary>
        bool IsUsePublicAnalysisMethod { get; set; }

        /// <summary>
        /// Traits analisys from a non-code files, such as XML,  .properties
        /// </summary>
        bool IsUseEntryAnalysisPoint { get; set; }

        /// <summary>
        /// When scanning packages instead of source code, disables interpretation of known methods in order to speed up its processing. 
        /// </summary>
        bool DisableInterpretCores { get; set; }
    }
}
