/*
 * Reports whether the integration is initialized, together with its URL, both under camel-case
 * MessagePack keys.
 */
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class EnterpriseIntegrationInfo
    {
        [Key("isInitialized")]
        public bool IsInitialized { get; set; }
        
        [Key("enterpriseUrl")]
        public string EnterpriseUrl { get; set; }
    }
}
