using MessagePack;

namespace Messages.DataContracts
{
    /// <summary>
    /// The statistics of a scan result. The messages carry it from the scanner to the store
    /// without reading it, so none of its figures is named here.
    /// </summary>
    [MessagePackObject]
    public sealed partial class ScanResultStatistic
    {
    }
}
