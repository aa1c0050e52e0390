using Messages.DataContracts.OldScanSettings.Abstract;

namespace Messages.DataContracts
{
    /// <summary>
    /// The JavaScript view of the scan settings; it needs nothing beyond the source settings.
    /// </summary>
    public interface IJavaScriptSettings : ISourceScanSettings
    {
    }
}
