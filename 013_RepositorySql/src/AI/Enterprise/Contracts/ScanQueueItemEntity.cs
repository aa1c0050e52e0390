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
    /// A registered scan agent and what it is scanning.
    /// </summary>
    public class ScanAgentEntity : ScanAgent
    {
    }

    /// <summary>
    /// A scan agent with the name of the project it scans and that scan's progress.
    /// </summary>
    public class ScanAgentWithProjectEntity : ScanAgentEntity
    {
        public string ProjectName { get; set; }
        public Messages.DataContracts.ScanProgress? Progress { get; set; }
    }
}
