namespace AI.Domain.Statistics;

/// <summary>
/// The projects whose tags match a query, with their issues, as IGlobalRepositoryAsync returns them.
/// </summary>
public class TaggedProjectsWithIssues
{
}
