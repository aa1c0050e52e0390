using AI.Domain.ExternalAuth;

namespace AI.Domain.User;

/// <summary>
/// A user as IUserRepository stores and returns it.
/// </summary>
public class User
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string Login { get; set; }
    public bool IsActive { get; set; }
    public bool IsExternal { get; set; }
    public bool IsRoot { get; set; }
    public bool NeedChangePassword { get; set; }
    public AuthProviderBase AuthProvider { get; set; }
    /// <summary>
    /// Nullable, unlike ModifiedDate, so a user who has never logged in can be stored.
    /// </summary>
    public DateTime? LastLoginDate { get; set; }
    public DateTime ModifiedDate { get; set; }
}
