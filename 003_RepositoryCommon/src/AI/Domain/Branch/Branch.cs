namespace AI.Domain.Branch;

/// <summary>
/// A branch of a project, as IBranchRepository stores and returns it.
/// </summary>
public class Branch
{
}
