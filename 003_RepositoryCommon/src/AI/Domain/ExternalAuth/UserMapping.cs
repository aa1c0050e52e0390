using AI.Domain.ExternalAuth.Enums;

namespace AI.Domain.ExternalAuth;

/// <summary>
/// A mapping of an external provider's user field, as IUserMappingsRepository stores it.
/// </summary>
public class UserMapping
{
    public long Id { get; set; }
    public long AuthProviderId { get; set; }
    public UserMappingField Field { get; set; }
    public string Value { get; set; }
}
