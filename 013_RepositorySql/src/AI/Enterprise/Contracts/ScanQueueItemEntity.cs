using AI.Domain.Scan.Enums;
using AI.Domain.ScanScheduler;

namespace AI.Enterprise.Contracts
{
    /// <summary>
    /// An entry of the scan queue, as ScanQueueRepository stores it; ProjectName is read from the
    /// project and is not stored.
    /// </summary>
    public class ScanQueueItemEntity : ScanQueueItem
    {
    }

    /// <summary>
    /// A scan agent with the name of the project it scans and that scan's progress.
    /// </summary>
    public class ScanAgentWithProjectEntity : ScanAgentWithScanSource
    {
    }
}
