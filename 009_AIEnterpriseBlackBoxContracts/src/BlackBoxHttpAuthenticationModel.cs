/*
 * JSON contract holding a login, password and validation address for HTTP authentication, each
 * bound to its camelCase key.
 */
using Newtonsoft.Json;

namespace AI.Enterprise.BlackBox.Contracts
{
    public class BlackBoxHttpAuthenticationModel
    {
        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("validationAddress")]
        public string ValidationAddress { get; set; }
    }
}
