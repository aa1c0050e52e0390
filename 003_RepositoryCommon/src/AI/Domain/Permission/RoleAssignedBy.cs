namespace AI.Domain.Permission;

/// <summary>
/// Who gave a user a role: the member repositories write Member for roles given by hand.
/// </summary>
public enum RoleAssignedBy
{
    Member = 0,
    AuthProvider,
}
