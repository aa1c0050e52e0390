namespace Utilities.Common.Net
{
    /// <summary>
    /// How a component connects to the scan core; stored in the scan environment.
    /// </summary>
    public enum TransportConnectionType
    {
    }
}
