namespace AI.Domain.AccessToken;

/// <summary>
/// What an access token may be used for; a token can carry several scopes.
/// </summary>
[System.Flags]
public enum AccessTokenScopeType
{
    None = 0,
}
