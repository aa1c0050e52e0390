/*
 * Checks that the black-box scan settings model writes its enums by name, under camel-cased
 * property names, with Newtonsoft.Json and reads them back unchanged.
 */
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Enterprise.BlackBox.Contracts;
using Messages.AI2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Security.Tests.Messages;

public class BlackBoxContractsTests
{
    [Fact]
    public void BlackBoxSettings_WriteTheirEnumsByName_AndReadBack()
    {
        var settings = new BlackBoxSettingsModel
        {
            IsActive = true,
            Site = "http://127.0.0.1:8080",
            Level = BlackBoxScanLevel.DeepScan,
            ScanScope = ScanScope.Lvl1Subdomains,
            ProxySettings = new BlackBoxProxySettingsModel { IsActive = true, Type = ProxyType.Tcp, Host = "127.0.0.1", Port = 3128 },
        };

        var json = JObject.Parse(JsonConvert.SerializeObject(settings));
        var back = JsonConvert.DeserializeObject<BlackBoxSettingsModel>(json.ToString());

        Assert.Equal("DeepScan", (string)json["level"]);
        Assert.Equal("Lvl1Subdomains", (string)json["scanScope"]);
        Assert.Equal("Tcp", (string)json["proxySettings"]!["type"]);
        // Authentication was never set, yet it is written with type Puppeteer, so the model
        // supplies a default authentication object of that type.
        Assert.Equal("Puppeteer", (string)json["authentication"]!["type"]);
        Assert.Equal((BlackBoxScanLevel.DeepScan, ScanScope.Lvl1Subdomains, AuthType.Puppeteer, 3128),
            (back.Level, back.ScanScope, back.Authentication.Type, back.ProxySettings.Port));
    }
}
