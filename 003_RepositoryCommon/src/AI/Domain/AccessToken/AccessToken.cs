namespace AI.Domain.AccessToken;

/// <summary>
/// An access token as IAccessTokenRepository stores and returns it.
/// </summary>
public class AccessToken
{
}
