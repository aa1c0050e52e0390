namespace AI.Domain.Permission;

/// <summary>
/// A user's membership in a project role.
/// </summary>
public class ProjectMember
{
    public long Id { get; set; }
    public Guid ProjectId { get; set; }
    public Guid UserId { get; set; }
    public long RoleId { get; set; }
    public RoleAssignedBy AssignedBy { get; set; }
}
