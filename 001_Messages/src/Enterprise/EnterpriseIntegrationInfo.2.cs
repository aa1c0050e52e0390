/*
 * Reports whether the enterprise integration is initialized, together with its URL, as a
 * MessagePack message.
 */
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class EnterpriseIntegrationInfo
    {
        [Key("isInitialized")]
        public bool IsInitialized { get; set; }

        [Key("enterpriseUrl")]
        public string EnterpriseUrl { get; set; }
    }
}
