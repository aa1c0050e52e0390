/*
 * Records who last updated the sources, with value equality over its three strings, which are
 * compared and hashed ordinally.
 */
namespace Messages.DataContracts.ScanSettings
{
    using System;

    using MessagePack;

    using Newtonsoft.Json;

    using Utilities.Common.Extensions;

    [MessagePackObject]
    public class UpdaterInfo
    {
        [Key("tokenName")]
        [JsonProperty("tokenName")]
        public string TokenName { get; set; }

        [Key("email")]
        [JsonProperty("email")]
        public string Email { get; set; }

        [Key("username")]
        [JsonProperty("username")]
        public string Username { get; set; }

        /// <summary>
        /// Declares Equals(UpdaterInfo) without overriding Equals(object), so only callers passing
        /// an UpdaterInfo-typed argument, such as SourceSettings.Equals, get value comparison. A
        /// null other returns false.
        /// </summary>
        public bool Equals(UpdaterInfo other)
        {
            return other != null &&
                   this.TokenName.OrdinalEquals(other.TokenName, false) &&
                   this.Email.OrdinalEquals(other.Email, false) &&
                   this.Username.OrdinalEquals(other.Username, false);
        }

        public override int GetHashCode()
        {
            var hash = new AI.Common.HashCode(1024237422);
            hash = hash.Add(this.TokenName, StringComparer.Ordinal);
            hash = hash.Add(this.Email, StringComparer.Ordinal);
            hash = hash.Add(this.Username, StringComparer.Ordinal);

            return hash;
        }
    }
}
