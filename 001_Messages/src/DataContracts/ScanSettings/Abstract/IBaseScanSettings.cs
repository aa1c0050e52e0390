/*
 * Smallest settings contract, holding only a free-form custom parameters string.
 */
namespace Messages.DataContracts.ScanSettings.Abstract
{
    public interface IBaseScanSettings
    {
        public string CustomParameters { get; set; }
    }
}
