/*
 * Black-box scan depth, from Normal (zero, the default) to DeepScan.
 */
namespace AI.Domain.ScanSettings.BlackBox.Enums
{
    public enum BlackBoxScanLevel
    {
        Normal = 0,
        Medium,
        DeepScan,
    }
}
