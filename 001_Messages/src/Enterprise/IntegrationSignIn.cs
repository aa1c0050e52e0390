/*
 * Carries a code and an API URI as strings, serialized as a MessagePack map under camel-case keys.
 */
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class IntegrationSignIn
    {
        [Key("code")]
        public string Code { get; set; }

        [Key("apiUri")]
        public string ApiUri { get; set; }
    }
}
