namespace AI.Domain.Permission;

/// <summary>
/// A user's membership in a global role.
/// </summary>
public class GlobalMember
{
}
