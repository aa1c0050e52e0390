/*
 * Shared scan settings as JSON: target site, level, scope, extra headers, proxy, authentication
 * and an autocheck flag. Enums travel as names.
 */
using AI.Domain.ScanSettings.BlackBox.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace AI.Enterprise.BlackBox.Contracts
{
    public class BlackBoxSettingsBaseModel
    {
        [JsonProperty("site")]
        public string Site { get; set; }

        [JsonProperty("level")]
        [JsonConverter(typeof(StringEnumConverter))]
        public BlackBoxScanLevel Level { get; set; }

        [JsonProperty("scanScope")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ScanScope ScanScope { get; set; }

        [JsonProperty("additionalHttpHeaders")]
        public IReadOnlyDictionary<string, string> AdditionalHttpHeaders { get; set; }

        [JsonProperty("proxySettings")]
        public BlackBoxProxySettingsModel ProxySettings { get; set; }

        [JsonProperty("runAutocheckAfterScan")]
        public bool RunAutocheckAfterScan { get; set; }

        [JsonProperty("authentication")]
        public BlackBoxAuthenticationFullModel Authentication { get; set; } = new BlackBoxAuthenticationFullModel();
    }
}
