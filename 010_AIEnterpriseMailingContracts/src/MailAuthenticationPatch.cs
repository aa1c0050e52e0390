/*
 * Holds optional authentication values; a null member means not supplied, and the FillNullFields
 * methods fill it from a stored profile.
 */
using MessagePack;

namespace AI.Enterprise.Mailing.Contracts
{
    [MessagePackObject()]
    public class MailAuthenticationPatch
    {
        [Key("isAuthRequired")]
        public bool? IsAuthRequired { get; set; }

        [Key("username")]
        public string Username { get; set; }

        [Key("password")]
        public string Password { get; set; }
    }
}
