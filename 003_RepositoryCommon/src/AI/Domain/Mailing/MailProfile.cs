namespace AI.Domain.Mailing;

/// <summary>
/// A mail profile as IGlobalRepositoryAsync stores and returns it.
/// </summary>
public class MailProfile
{
}
