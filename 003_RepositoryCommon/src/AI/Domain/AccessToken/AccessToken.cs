namespace AI.Domain.AccessToken;

/// <summary>
/// An access token as IAccessTokenRepository stores and returns it.
/// </summary>
public class AccessToken
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Key { get; set; }
    public AccessTokenScopeType Scopes { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public DateTime ExpiresDateTime { get; set; }
    public Guid UserCreatorId { get; set; }
}
