namespace AI.Mailing.Contracts
{
    /// <summary>
    /// The mail settings a test send uses; TestMailItem only carries it.
    /// </summary>
    public class MailSettings
    {
    }
}
