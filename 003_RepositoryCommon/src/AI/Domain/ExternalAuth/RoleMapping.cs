namespace AI.Domain.ExternalAuth;

/// <summary>
/// A mapping of an external provider's group to a role, as IRoleMappingsRepository stores it.
/// </summary>
public class RoleMapping
{
    public long Id { get; set; }
    public long AuthProviderId { get; set; }
    public string Field { get; set; }
    public string Values { get; set; }
    public long? GlobalRoleId { get; set; }
}
