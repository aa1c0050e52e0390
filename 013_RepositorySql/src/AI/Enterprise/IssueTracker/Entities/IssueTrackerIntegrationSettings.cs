namespace AI.Enterprise.IssueTracker.Entities
{
    /// <summary>
    /// A project's integration with an issue tracker; the one without a TriggerId is the project's
    /// default. Data holds the tracker-specific settings as JSON.
    /// </summary>
    public class IssueTrackerIntegrationSettings : AI.Domain.IssueTracker.Settings.IssueTrackerIntegrationSettings
    {
        public Guid Id { get; set; }
        public Guid ProjectId { get; set; }
        public Guid? TriggerId { get; set; }
        public Guid ConnectionId { get; set; }
        public string Data { get; set; }
    }
}
