using AI.Domain.ExternalAuth.Enums;

namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// An external authentication provider; SettingsId names its settings record.
    /// </summary>
    public class AuthProviderEntity : AI.Domain.ExternalAuth.AuthProviderBase
    {
        public long Id { get; set; }
        public Guid SettingsId { get; set; }
        public string Name { get; set; }
        public AuthProviderScheme Scheme { get; set; }
        public bool Enabled { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    /// <summary>
    /// Gives the global role GlobalRoleId to users whose provider field Field holds one of Values.
    /// </summary>
    public class RoleMappingsEntity : AI.Domain.ExternalAuth.RoleMapping
    {
        public long Id { get; set; }
        public long AuthProviderId { get; set; }
        public string Field { get; set; }
        public string Values { get; set; }
        public long? GlobalRoleId { get; set; }
    }

    /// <summary>
    /// Maps the provider attribute Value to the user field Field.
    /// </summary>
    public class UserMappingsEntity : AI.Domain.ExternalAuth.UserMapping
    {
        public long Id { get; set; }
        public long AuthProviderId { get; set; }
        public UserMappingField Field { get; set; }
        public string Value { get; set; }
    }
}
