namespace AI.Domain.Permission;

/// <summary>
/// A user's membership in a project role.
/// </summary>
public class ProjectMember
{
}
