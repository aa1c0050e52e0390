/*
 * Holds one enterprise URL string under the MessagePack key "enterpriseUrl".
 */
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class EnterpriseIntegrationData
    {
        [Key("enterpriseUrl")]
        public string EnterpriseUrl { get; set; }
    }
}
