/*
 * Metadata about a scan's source: its type, last update time, who updated it, display options and
 * language distribution. It is serialized under the same names for MessagePack and Json.NET.
 * Equals and GetHashCode use the same five members.
 */
namespace Messages.DataContracts.ScanSettings
{
    using System;
    using System.Collections.Generic;

    using MessagePack;

    using Messages.DataContracts.PmTaint;
    using Messages.DataContracts.VFS.Enums;

    using Newtonsoft.Json;

    using Utilities.Common.Extensions;

    [MessagePackObject]
    public class SourceSettings : IEquatable<SourceSettings>
    {
        [Key("sourceType")]
        [JsonProperty("sourceType")]
        public SourceType SourceType { get; set; }

        /// <summary>
        /// FillUpdaterInfo sets this to DateTime.UtcNow each time it runs.
        /// </summary>
        [Key("lastDateTimeUpdate")]
        [JsonProperty("lastDateTimeUpdate")]
        public DateTime LastDateTimeUpdate { get; set; }

        [Key("updaterInfo")]
        [JsonProperty("updaterInfo")]
        public UpdaterInfo UpdaterInfo { get; set; }

        [Key("isHidePathAndUser")]
        [JsonProperty("isHidePathAndUser")]
        public bool IsHidePathAndUser { get; set; }

        [Key("scanTargetName")]
        [JsonProperty("scanTargetName")]
        public string ScanTargetName { get; set; }

        [Key("langPercentDistribution")]
        [JsonProperty("langPercentDistribution")]
        public IReadOnlyDictionary<ProgrammingLanguages, decimal> LangPercentDistribution { get; set; }

        /// <summary>
        /// UpdaterInfo is compared by value; two nulls are equal. LangPercentDistribution is not
        /// compared.
        /// </summary>
        public bool Equals(SourceSettings other)
        {
            if(other is null)
                return false;

            // DateTime == compares ticks only, so two values with equal ticks but different Kind
            // compare equal. UpdaterInfo.Equals here resolves to Equals(UpdaterInfo) because the
            // argument is typed as UpdaterInfo.
            return this.SourceType == other.SourceType &&
                   this.LastDateTimeUpdate == other.LastDateTimeUpdate &&
                   (ReferenceEquals(this.UpdaterInfo, other.UpdaterInfo) || this.UpdaterInfo != null && this.UpdaterInfo.Equals(other.UpdaterInfo)) &&
                   this.IsHidePathAndUser == other.IsHidePathAndUser &&
                   this.ScanTargetName.OrdinalEquals(other.ScanTargetName, false);
        }

        public override int GetHashCode()
        {
            var hash = new AI.Common.HashCode(1024237422);
            hash = hash.Add((byte)this.SourceType);
            hash = hash.Add(this.LastDateTimeUpdate);
            hash = hash.Add(this.UpdaterInfo);
            hash = hash.Add(this.IsHidePathAndUser);
            // ScanTargetName is hashed ordinally, matching the ordinal comparison in Equals.
            hash = hash.Add(this.ScanTargetName, StringComparer.Ordinal);

            return hash;
        }
    }
}
