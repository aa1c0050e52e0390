/*
 * Carries a sign-in code and an API URI string under the MessagePack keys code and apiUri.
 */
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class IntegrationSignIn
    {
        [Key("code")]
        public string Code { get; set; }

        [Key("apiUri")]
        public string ApiUri { get; set; }
    }
}
