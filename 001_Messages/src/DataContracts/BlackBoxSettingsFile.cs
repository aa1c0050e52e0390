/*
 * Holds the black-box part of the settings document: target site, scan level and scope, extra HTTP
 * headers, authentication and proxy options. Authentication carries an enum type plus optional
 * form, HTTP and cookie sections, each dropped from JSON output when null. The proxy section is
 * also dropped when null, while a null Authentication is still written. Enums are written by name.
 */
using Messages.AI2;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using AI.Domain.ScanSettings.BlackBox.Enums;

namespace Messages.DataContracts
{
    public sealed class BlackBoxSettingsFile
    {
        public string? Site { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public BlackBoxScanLevel Level { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ScanScope ScanScope { get; set; }

        /// <summary>
        /// Serialized as a JSON object whose keys and values are both strings.
        /// </summary>
        public IReadOnlyDictionary<string, string>? AdditionalHttpHeaders { get; set; }

        public BlackBoxAuthenticationSettingsFile? Authentication { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public BlackBoxProxySettingsFile? ProxySettings { get; set; }

        public bool RunAutocheckAfterScan { get; set; }
    }

    /// <summary>
    /// Type and the three sections are independent properties, so any mix of them can be set or
    /// left null.
    /// </summary>
    public sealed class BlackBoxAuthenticationSettingsFile
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public AuthType Type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public BlackBoxFormAuthenticationSettingsFile? Form { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public BlackBoxHttpAuthenticationSettingsFile? Http { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public BlackBoxRawCookieAuthenticationSettingsFile? Cookie { get; set; }
    }

    public sealed class BlackBoxFormAuthenticationSettingsFile
    {
        public string? LoginKey { get; set; }

        public string? PasswordKey { get; set; }

        public string? Login { get; set; }

        public string? Password { get; set; }

        public string? FormAddress { get; set; }

        public string? FormXPath { get; set; }

        public string? ValidationTemplate { get; set; }
    }

    public class BlackBoxHttpAuthenticationSettingsFile
    {
        public string? Login { get; set; }

        public string? Password { get; set; }

        public string? ValidationAddress { get; set; }
    }

    public class BlackBoxRawCookieAuthenticationSettingsFile
    {
        public string? ValidationAddress { get; set; }

        public string? ValidationTemplate { get; set; }

        public string? Cookie { get; set; }
    }

    public class BlackBoxProxySettingsFile
    {
        /// <summary>
        /// Enabled is separate from the address fields, so a proxy section can be present yet
        /// switched off.
        /// </summary>
        public bool Enabled { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ProxyType Type { get; set; }

        public string? Host { get; set; }

        /// <summary>
        /// Port is a plain int, so a document without it reads as 0.
        /// </summary>
        public int Port { get; set; }

        public string? Login { get; set; }

        public string? Password { get; set; }
    }
}
