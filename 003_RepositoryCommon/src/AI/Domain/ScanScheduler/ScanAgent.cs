namespace AI.Domain.ScanScheduler;

/// <summary>
/// A registered scan agent, as IScanAgentRepository stores and returns it.
/// </summary>
public class ScanAgent
{
    public Guid Id { get; set; }
    public string AgentName { get; set; }
    public ScanAgentStatusType StatusType { get; set; }
    public DateTime RegisteredDateTime { get; set; }
    public DateTime LastActiveDateTime { get; set; }
    public Guid? ScanResultId { get; set; }
    public Guid? ProjectId { get; set; }
}
