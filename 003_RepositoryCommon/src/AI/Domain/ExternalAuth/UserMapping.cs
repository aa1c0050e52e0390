namespace AI.Domain.ExternalAuth;

/// <summary>
/// A mapping of an external provider's user field, as IUserMappingsRepository stores it.
/// </summary>
public class UserMapping
{
}
