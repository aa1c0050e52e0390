using AI.Domain.ExternalAuth.Enums;

namespace AI.Domain.ExternalAuth;

/// <summary>
/// An external authentication provider as IAuthProviderRepository stores and returns it.
/// </summary>
public class AuthProviderBase
{
    public long Id { get; set; }
    public Guid SettingsId { get; set; }
    public string Name { get; set; }
    public AuthProviderScheme Scheme { get; set; }
    public bool Enabled { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime ModifiedDate { get; set; }
}
