namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// A user as UserRepository stores it; AuthProvider is set for users of an external provider.
    /// </summary>
    public class UserEntity : AI.Domain.User.User
    {
    }
}
