namespace AI.Mailing.Repository.Contracts
{
    /// <summary>
    /// A mail profile that project settings name by Id to send reports after a scan; Data holds the
    /// profile's mail settings as JSON.
    /// </summary>
    public class MailProfile : AI.Domain.Mailing.MailProfile
    {
    }
}
