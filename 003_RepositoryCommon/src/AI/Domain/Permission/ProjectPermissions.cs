namespace AI.Domain.Permission;

/// <summary>
/// The permissions granted on one project, as IProjectPermissionsRepository stores them.
/// </summary>
public class ProjectPermissions
{
}
