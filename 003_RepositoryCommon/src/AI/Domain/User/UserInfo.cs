namespace AI.Domain.User;

/// <summary>
/// A user with their memberships, as IMemberRepository stores and returns it.
/// </summary>
public class UserInfo
{
}
