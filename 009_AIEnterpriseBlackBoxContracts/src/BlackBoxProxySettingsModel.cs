/*
 * Proxy settings as a JSON contract: an on/off flag, the proxy kind, an endpoint and credentials.
 */
using Messages.AI2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AI.Enterprise.BlackBox.Contracts
{
    public class BlackBoxProxySettingsModel
    {
        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProxyType Type { get; set; }

        [JsonProperty("host")]
        public string Host { get; set; }

        [JsonProperty("port")]
        public int Port { get; set; }

        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
