namespace AI.Domain.ChangeHistory;

/// <summary>
/// One recorded change of a project, as IProjectChangeHistoryRepository stores it.
/// </summary>
public class ProjectChangeHistoryRow
{
}
