/*
 * Go analyzer options with MessagePack string keys. SetDefaultsCoreSettings turns
 * UsePublicAnalysisMethod off for Go, while entry-point analysis starts enabled from its
 * initializer.
 */
using Messages.DataContracts.ScanSettings.Abstract;
using MessagePack;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class GoSettings : ICoreSettings
    {
        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        [Key("customParameters")]
        public string CustomParameters { get; set; } = null;

        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;
    }
}
