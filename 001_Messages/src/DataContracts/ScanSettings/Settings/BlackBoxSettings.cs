/*
 * Carries the black-box scan options in MessagePack with string keys, so members are written as a
 * named map and matched by key name when read.
 */
using System.Collections.Generic;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using MessagePack;
using Messages.AI2;

namespace Messages.DataContracts.ScanSettings.Settings
{
    [MessagePackObject]
    public class BlackBoxSettings
    {
        /// <summary>
        /// SetDefaultsCoreSettings sets this to the Medium level from ScanSettingsDefaults.
        /// </summary>
        [Key("level")]
        public BlackBoxScanLevel Level { get; set; }

        [Key("sslCheck")]
        public bool SslCheck { get; set; }

        [Key("scanScope")]
        public ScanScope ScanScope { get; set; }

        /// <summary>
        /// Both address lists are read-only collections and stay null unless assigned, since
        /// nothing here initializes them.
        /// </summary>
        [Key("blackListedAddresses")]
        public IReadOnlyCollection<BlackBoxAddress> BlackListedAddresses { get; set; }

        [Key("whiteListedAddresses")]
        public IReadOnlyCollection<BlackBoxAddress> WhiteListedAddresses { get; set; }

        [Key("customHeaders")]
        public List<string[]> CustomHeaders { get; set; }

        /// <summary>
        /// Настройки аутентификации
        /// </summary>
        [Key("authentication")]
        public BlackBoxAuthentication Authentication { get; set; }

        /// <summary>
        /// Настройки proxy-сервера
        /// </summary>
        [Key("proxySettings")]
        public BlackBoxProxySettings ProxySettings { get; set; }

        [Key("configurationPath")]
        public string ConfigurationPath { get; set; }

        [Key("bindAddress")]
        public string BindAddress { get; set; }
    }
}
