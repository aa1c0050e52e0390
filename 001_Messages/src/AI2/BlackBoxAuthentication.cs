/*
 * Wraps a single AuthenticationItem in the auth configuration XML block, nested inside sessions
 * lists, and offers a deep copy through a MessagePack round trip. Equality and hashing defer
 * entirely to the item.
 */
using System;
using System.Security;
using System.Security.Authentication;
using Newtonsoft.Json;
using Utilities.Common.Extensions;

namespace Messages.AI2
{
    [MessagePack.MessagePackObject]
    public sealed class BlackBoxAuthentication : IEquatable<BlackBoxAuthentication>
    {
        /// <summary>
        /// {0} receives the item's XML; the method auth_only and decentralized_cookies 0 are fixed.
        /// </summary>
        private const string AuthConfV4 = @"
    <auth>
        <method>auth_only</method>
        <decentralized_cookies>0</decentralized_cookies>
        <sessions>
            <list>
                <item>
                    <list>
						{0}
                    </list>
                </item>
            </list>
        </sessions>
    </auth>";

        private const string AuthConfV3 = @"
    <auth.conf>
        <sessions>
            <list>
                <item>
                    <list>
						{0}
                    </list>
                </item>
            </list>
        </sessions>
    </auth.conf>";

        [JsonProperty("auth_item")]
        [MessagePack.Key(0)]
        public AuthenticationItem AuthItem { get; set; } = new AuthenticationItem();

        /// <summary>
        /// With Type None the whole block is omitted, giving an empty string rather than an empty
        /// &lt;auth&gt; element.
        /// </summary>
        public override string ToString() =>
            this.AuthItem.Credentials.Type == AuthType.None
                ? string.Empty
                : string.Format(AuthConfV4, this.AuthItem);

        /// <summary>
        /// Every member is rebuilt from the serialized bytes, so the copy holds new objects; only
        /// members marked with MessagePack keys are carried over.
        /// </summary>
        public BlackBoxAuthentication Clone() =>
            MessagePack.MessagePackSerializer.Deserialize<BlackBoxAuthentication>(MessagePack.MessagePackSerializer.Serialize(this));

        public override int GetHashCode() => this.AuthItem.GetHashCode();

        public bool Equals(BlackBoxAuthentication other) =>
            other != null && this.AuthItem.SafeEquals(other.AuthItem);
    }
}
