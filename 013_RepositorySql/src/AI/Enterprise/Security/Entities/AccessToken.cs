namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// An access token as AccessTokenRepository stores it; Key is the secret the token is found by.
    /// </summary>
    public class AccessToken : AI.Domain.AccessToken.AccessToken
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
        public AccessTokenScopeType Scopes { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime ExpiresDateTime { get; set; }
        public Guid UserCreatorId { get; set; }
    }
}
