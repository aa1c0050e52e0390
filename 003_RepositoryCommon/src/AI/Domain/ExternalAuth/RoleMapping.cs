namespace AI.Domain.ExternalAuth;

/// <summary>
/// A mapping of an external provider's group to a role, as IRoleMappingsRepository stores it.
/// </summary>
public class RoleMapping
{
}
