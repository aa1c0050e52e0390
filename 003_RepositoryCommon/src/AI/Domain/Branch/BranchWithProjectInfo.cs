namespace AI.Domain.Branch;

/// <summary>
/// A branch returned together with its project's details.
/// </summary>
public class BranchWithProjectInfo
{
}
