namespace AI.Domain.ExternalAuth.Enums;

/// <summary>
/// The user field an external provider's attribute is mapped to.
/// </summary>
public enum UserMappingField
{
    Login = 0,
    Name,
    Email,
}
