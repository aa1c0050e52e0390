/*
 * Settings contract for black-box scans of a running target, adding to ICommonSettings the scan
 * depth, scope, address allow and deny lists, request headers, authentication, proxy and binding
 * options.
 */
using System.Collections.Generic;
using Messages.DataContracts.ScanSettings;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using MessagePack;
using Newtonsoft.Json;
using Messages.AI2;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// Union tag 0 tells MessagePack to deserialize this interface as ScanSettings.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface IBlackBoxSettings : ICommonSettings
    {
        BlackBoxScanLevel Level { get; set; }
        bool SslCheck { get; set; }
        ScanScope ScanScope { get; set; }
        IReadOnlyCollection<BlackBoxAddress> BlackListedAddresses { get; set; }
        IReadOnlyCollection<BlackBoxAddress> WhiteListedAddresses { get; set; }
        List<string[]> CustomHeaders { get; set; }
        BlackBoxAuthentication Authentication { get; set; }
        BlackBoxProxySettings ProxySettings { get; set; }
        string ConfigurationPath { get; set; }
        string BindAddress { get; set; }
    }
}
