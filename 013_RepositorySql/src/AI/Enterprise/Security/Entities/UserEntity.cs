namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// A user as UserRepository stores it; AuthProvider is set for users of an external provider.
    /// </summary>
    public class UserEntity : AI.Domain.User.User
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Login { get; set; }
        public bool IsActive { get; set; }
        public bool IsExternal { get; set; }
        public bool IsRoot { get; set; }
        public bool NeedChangePassword { get; set; }
        public AuthProviderEntity AuthProvider { get; set; }
        public DateTime? LastLoginDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
