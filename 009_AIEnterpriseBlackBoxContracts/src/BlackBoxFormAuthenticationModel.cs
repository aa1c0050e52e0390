/*
 * Plain JSON contract of seven string fields for form-based authentication. Each property is bound
 * to the key in its JsonProperty attribute, and a key missing from the input leaves the property
 * null.
 */
using Newtonsoft.Json;

namespace AI.Enterprise.BlackBox.Contracts
{
    public class BlackBoxFormAuthenticationModel
    {
        [JsonProperty("loginKey")]
        public string LoginKey { get; set; }

        [JsonProperty("passwordKey")]
        public string PasswordKey { get; set; }

        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("formAddress")]
        public string FormAddress { get; set; }

        [JsonProperty("formXPath")]
        public string FormXPath { get; set; }

        [JsonProperty("validationTemplate")]
        public string ValidationTemplate { get; set; }
    }
}
