namespace AI.Domain.ExternalAuth.Enums;

/// <summary>
/// The scheme of an external authentication provider; IUserRepository filters external users by it.
/// </summary>
public enum AuthProviderScheme
{
}
