namespace AI.Domain.Mailing;

/// <summary>
/// A mail profile as IGlobalRepositoryAsync stores and returns it.
/// </summary>
public class MailProfile
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Data { get; set; }
}
