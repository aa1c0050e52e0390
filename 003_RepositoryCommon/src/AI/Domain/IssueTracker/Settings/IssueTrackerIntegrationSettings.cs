namespace AI.Domain.IssueTracker.Settings;

/// <summary>
/// A project's integration with an issue tracker, as IProjectRepositoryAsync stores it.
/// </summary>
public class IssueTrackerIntegrationSettings
{
    public Guid Id { get; set; }
    public Guid ProjectId { get; set; }
    public Guid? TriggerId { get; set; }
    public Guid ConnectionId { get; set; }
    public string Data { get; set; }
}
