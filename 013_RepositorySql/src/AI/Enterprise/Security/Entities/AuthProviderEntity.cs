namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// An external authentication provider; SettingsId names its settings record.
    /// </summary>
    public class AuthProviderEntity : AI.Domain.ExternalAuth.AuthProviderBase
    {
    }

    /// <summary>
    /// Gives the global role GlobalRoleId to users whose provider field Field holds one of Values.
    /// </summary>
    public class RoleMappingsEntity : AI.Domain.ExternalAuth.RoleMapping
    {
    }

    /// <summary>
    /// Maps the provider attribute Value to the user field Field.
    /// </summary>
    public class UserMappingsEntity : AI.Domain.ExternalAuth.UserMapping
    {
    }
}
