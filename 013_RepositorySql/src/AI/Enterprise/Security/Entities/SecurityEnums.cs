namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// Who gave a user a role: the member repositories write Member for roles given by hand.
    /// </summary>
    public enum RoleAssignedBy
    {
        Member = 0,
        AuthProvider,
    }

    /// <summary>
    /// The user field an external provider's attribute is mapped to.
    /// </summary>
    public enum UserMappingField
    {
        Login = 0,
        Name,
        Email,
    }

    /// <summary>
    /// What an access token may be used for; a token can carry several scopes.
    /// </summary>
    [System.Flags]
    public enum AccessTokenScopeType
    {
        None = 0,
    }
}
