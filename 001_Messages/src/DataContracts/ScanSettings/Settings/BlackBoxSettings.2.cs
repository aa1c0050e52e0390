/*
 * Settings for black box scanning, serialized with MessagePack. Each property has a string key
 * that is its name in the serialized form, so changing a key changes the wire format.
 */
namespace Messages.DataContracts.ScanSettings.Settings
{
    using System.Collections.Generic;

    using AI.Domain.ScanSettings;
    using AI.Domain.ScanSettings.BlackBox;
    using AI.Domain.ScanSettings.BlackBox.Enums;

    using MessagePack;

    [MessagePackObject]
    public class BlackBoxSettings
    {
        /// <summary>
        /// SetDefaultsCoreSettings sets this to DeepScan; the other properties keep whatever the
        /// caller or the deserializer supplies.
        /// </summary>
        [Key("level")]
        public BlackBoxScanLevel Level { get; set; }

        [Key("sslCheck")]
        public bool SslCheck { get; set; }

        [Key("scanScope")]
        public ScanScope ScanScope { get; set; }

        [Key("blackListedAddresses")]
        public IReadOnlyCollection<BlackBoxAddress> BlackListedAddresses { get; set; }

        [Key("whiteListedAddresses")]
        public IReadOnlyCollection<BlackBoxAddress> WhiteListedAddresses { get; set; }

        [Key("customHeaders")]
        public List<string[]> CustomHeaders { get; set; }

        [Key("authentication")]
        public BlackBoxAuthentication Authentication { get; set; }

        [Key("proxySettings")]
        public BlackBoxProxySettings ProxySettings { get; set; }

        [Key("configurationPath")]
        public string ConfigurationPath { get; set; }

        [Key("bindAddress")]
        public string BindAddress { get; set; }
    }
}
