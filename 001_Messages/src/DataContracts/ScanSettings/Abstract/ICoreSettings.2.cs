/*
 * Extends the base settings contract with two settable boolean analysis-method flags alongside
 * CustomParameters.
 */
namespace Messages.DataContracts.ScanSettings.Abstract
{
    public interface ICoreSettings : IBaseScanSettings
    {
        bool UsePublicAnalysisMethod { get; set; }

        bool UseEntryPointAnalysisMethod { get; set; }
    }
}
