namespace AI.Domain.Permission;

/// <summary>
/// The permissions granted on one project, as IProjectPermissionsRepository stores them.
/// </summary>
public class ProjectPermissions
{
    public long Id { get; set; }
    public Guid ProjectId { get; set; }
    public long RoleId { get; set; }
    public PermissionType Permissions { get; set; }
}
