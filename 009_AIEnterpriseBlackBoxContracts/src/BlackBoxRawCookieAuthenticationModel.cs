/*
 * Raw-cookie authentication contract: a cookie string plus a validation address and template, each
 * null when its JSON key is absent.
 */
using Newtonsoft.Json;

namespace AI.Enterprise.BlackBox.Contracts
{
    public class BlackBoxRawCookieAuthenticationModel
    {
        [JsonProperty("validationAddress")]
        public string ValidationAddress { get; set; }

        [JsonProperty("validationTemplate")]
        public string ValidationTemplate { get; set; }

        [JsonProperty("cookie")]
        public string Cookie { get; set; }
    }
}
