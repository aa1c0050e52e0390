namespace AI.Enterprise.IssueTracker.Entities
{
    /// <summary>
    /// A project's integration with an issue tracker; the one without a TriggerId is the project's
    /// default. Data holds the tracker-specific settings as JSON.
    /// </summary>
    public class IssueTrackerIntegrationSettings : AI.Domain.IssueTracker.Settings.IssueTrackerIntegrationSettings
    {
    }
}
