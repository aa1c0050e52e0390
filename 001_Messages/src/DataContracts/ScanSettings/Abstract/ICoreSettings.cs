/*
 * Adds the public-method and entry-point analysis switches to the custom parameters.
 */
namespace Messages.DataContracts.ScanSettings.Abstract
{
    public interface ICoreSettings : IBaseScanSettings
    {
        public bool UsePublicAnalysisMethod { get; set; }

        public bool UseEntryPointAnalysisMethod { get; set; }
    }
}
