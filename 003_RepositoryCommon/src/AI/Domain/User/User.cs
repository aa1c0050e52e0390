namespace AI.Domain.User;

/// <summary>
/// A user as IUserRepository stores and returns it.
/// </summary>
public class User
{
}
