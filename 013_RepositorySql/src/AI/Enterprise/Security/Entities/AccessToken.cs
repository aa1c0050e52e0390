namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// An access token as AccessTokenRepository stores it; Key is the secret the token is found by.
    /// </summary>
    public class AccessToken : AI.Domain.AccessToken.AccessToken
    {
    }
}
