namespace AI.Domain.ExternalAuth;

/// <summary>
/// An external authentication provider as IAuthProviderRepository stores and returns it.
/// </summary>
public class AuthProviderBase
{
}
