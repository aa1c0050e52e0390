/*
 * Carries a scan's authentication settings as JSON: an optional form, HTTP or raw-cookie block,
 * plus a Type value.
 */
using Messages.AI2;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AI.Enterprise.BlackBox.Contracts
{
    public class BlackBoxAuthenticationFullModel
    {
        [JsonProperty("form")]
        public BlackBoxFormAuthenticationModel Form { get; set; }

        [JsonProperty("http")]
        public BlackBoxHttpAuthenticationModel Http { get; set; }

        [JsonProperty("cookie")]
        public BlackBoxRawCookieAuthenticationModel Cookie { get; set; }

        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AuthType Type { get; set; } = AuthType.Puppeteer;
    }
}
