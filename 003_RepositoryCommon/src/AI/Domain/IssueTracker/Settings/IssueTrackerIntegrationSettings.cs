namespace AI.Domain.IssueTracker.Settings;

/// <summary>
/// A project's integration with an issue tracker, as IProjectRepositoryAsync stores it.
/// </summary>
public class IssueTrackerIntegrationSettings
{
}
