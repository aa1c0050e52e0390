using MessagePack;

namespace AI.Mailing.Contracts
{
    /// <summary>
    /// Authentication settings of a mail profile; the patch counterpart is MailAuthenticationPatch.
    /// </summary>
    [MessagePackObject()]
    public class MailAuthentication
    {
        [Key("isAuthRequired")]
        public bool IsAuthRequired { get; set; }

        [Key("username")]
        public string Username { get; set; }

        [Key("password")]
        public string Password { get; set; }
    }
}
