/*
 * Carries the black-box scanner's proxy under lowercase MessagePack keys and compares it field by
 * field. Equals and GetHashCode read the same six fields, so two settings that are equal also hash
 * alike.
 */
using System;
using MessagePack;
using Messages.AI2;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace AI.Domain.ScanSettings.BlackBox
{
    /// <summary>
    /// The proxy the black-box scanner goes through, as the settings file and the server's model
    /// hold it; the other fields apply only while it is enabled.
    /// </summary>
    [MessagePackObject]
    public sealed class BlackBoxProxySettings : IEquatable<BlackBoxProxySettings>
    {
        [Key("isEnabled")]
        public bool IsEnabled { get; set; }

        [Key("type")]
        public ProxyType Type { get; set; }

        [Key("host")]
        public string Host { get; set; }

        [Key("port")]
        public int Port { get; set; }

        [Key("login")]
        public string Login { get; set; }

        [Key("password")]
        public string Password { get; set; }

        /// <summary>
        /// Every field counts even while IsEnabled is false, so two disabled proxies with different
        /// hosts are still unequal.
        /// </summary>
        public bool Equals(BlackBoxProxySettings other)
        {
            return other != null
                   && IsEnabled == other.IsEnabled
                   && Type == other.Type
                   && Host.OrdinalEquals(other.Host)
                   && Port == other.Port
                   && Login.OrdinalEquals(other.Login)
                   && Password.OrdinalEquals(other.Password);
        }

        public override bool Equals(object obj) => obj is BlackBoxProxySettings other && Equals(other);

        /// <summary>
        /// Adds the fields in the order Equals checks them; a field added to or dropped from one
        /// method needs the same change in the other.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode(-1959444751);
            hash = hash.Add(IsEnabled).Add(Type).AddText(Host).Add(Port);
            return (int)hash.AddText(Login).AddText(Password);
        }
    }
}
