namespace AI.Domain.Permission;

/// <summary>
/// A role as IRoleRepository stores and returns it.
/// </summary>
public class Role
{
}
