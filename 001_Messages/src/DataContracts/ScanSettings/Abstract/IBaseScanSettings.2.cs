/*
 * Root scan-settings contract with a settable CustomParameters string; ICoreSettings extends it.
 */
namespace Messages.DataContracts.ScanSettings.Abstract
{
    public interface IBaseScanSettings
    {
        string CustomParameters { get; set; }
    }
}
