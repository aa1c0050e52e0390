namespace AI.Domain.Branch;

/// <summary>
/// A branch returned together with its sources settings.
/// </summary>
public class BranchWithSourcesSettings
{
}
