using AI.Domain.Scan.Enums;

namespace AI.Domain.ScanScheduler;

/// <summary>
/// An entry of the scan queue, as IScanQueueRepository stores and returns it.
/// </summary>
public class ScanQueueItem
{
    public long Id { get; set; }
    public ScanStatusType StatusType { get; set; }
    public ScanType ScanType { get; set; }
    public Guid? AgentId { get; set; }
    public Guid ScanResultId { get; set; }
    public Guid ProjectId { get; set; }
    public string ProjectName { get; set; }
    public DateTime QueuingDateTime { get; set; }
    public DateTime? FinishedDateTime { get; set; }
    public Guid? UserId { get; set; }
    public Guid? AccessTokenId { get; set; }
    public Dictionary<string, string> AdditionalParameters { get; set; }
}
