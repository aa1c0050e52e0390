namespace AI.Domain.Permission;

/// <summary>
/// A role as IRoleRepository stores and returns it.
/// </summary>
public class Role
{
    public long Id { get; set; }
    public string Name { get; set; }
    public PermissionType Permissions { get; set; }
    public bool IsAdmin { get; set; }
    public bool IsGlobal { get; set; }
}
