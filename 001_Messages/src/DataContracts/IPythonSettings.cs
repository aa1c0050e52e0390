using Messages.DataContracts.OldScanSettings.Abstract;

namespace Messages.DataContracts
{
    /// <summary>
    /// The Python view of the scan settings; it needs nothing beyond the source settings.
    /// </summary>
    public interface IPythonSettings : ISourceScanSettings
    {
    }
}
