/*
 * Describes who performs an update by token name, email and user name, using the same lowercase
 * keys for MessagePack and JSON.
 */
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common.Extensions;
using AI.Common;
using System;

namespace Messages.DataContracts.ScanSettings
{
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
        /// A null argument gives false. Otherwise all three strings must match through
        /// OrdinalEquals, and these are the same fields that GetHashCode combines.
        /// </summary>
        public bool Equals(UpdaterInfo other)
        {
            if (other is null)
                return false;

            return this.TokenName.OrdinalEquals(other.TokenName, false)
                && this.Email.OrdinalEquals(other.Email, false)
                && this.Username.OrdinalEquals(other.Username, false);
        }

        /// <summary>
        /// Starts from a fixed seed and adds the three strings with the ordinal comparer.
        /// </summary>
        public override int GetHashCode()
        {
            return new AI.Common.HashCode(1024237422)
                   .Add(this.TokenName, StringComparer.Ordinal)
                   .Add(this.Email, StringComparer.Ordinal)
                   .Add(this.Username, StringComparer.Ordinal);
        }
    }
}
