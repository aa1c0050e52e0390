using MessagePack;

namespace AI.Logging.Contracts
{
    /// <summary>
    /// Settings of the logging service that the infrastructure configuration passes along unread.
    /// </summary>
    [MessagePackObject]
    public class SplunkSettings
    {
    }
}
