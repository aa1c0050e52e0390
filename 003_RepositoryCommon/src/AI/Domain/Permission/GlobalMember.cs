namespace AI.Domain.Permission;

/// <summary>
/// A user's membership in a global role.
/// </summary>
public class GlobalMember
{
    public long Id { get; set; }
    public Guid UserId { get; set; }
    public long RoleId { get; set; }
    public RoleAssignedBy AssignedBy { get; set; }
}
