/*
 * Records the source type, the time and details of the last update, and display options for the
 * scan target. MessagePack and Json.NET both use the same field names. Both classes provide value
 * equality, and their hash codes combine the members that Equals compares.
 */
using System;

using MessagePack;
using Utilities.Common.Extensions;
using Newtonsoft.Json;

using AI.Common;
using Messages.DataContracts.VFS;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts
{
	[MessagePackObject(false)]
	public class SourceSettings : IEquatable<SourceSettings>
	{
      [Key("sourceType")]
      [JsonProperty( "sourceType" )]
      public SourceType SourceType { get; set; }

      /// <summary>
      /// Compared with DateTime ==, which looks only at ticks, so two values with the same ticks
      /// but different Kind count as equal.
      /// </summary>
      [Key("lastDateTimeUpdate")]
      [JsonProperty( "lastDateTimeUpdate" )]
      public DateTime LastDateTimeUpdate { get; set; }

      [Key("updaterInfo")]
      [JsonProperty( "updaterInfo" )]
	  public UpdaterInfo UpdaterInfo { get; set; }

      [Key("isHidePathAndUser")]
      [JsonProperty("isHidePathAndUser")]
      public bool IsHidePathAndUser { get; set; }

      [Key("scanTargetName")]
      [JsonProperty("scanTargetName")]
      public string ScanTargetName { get; set; }

      public bool Equals(SourceSettings other)
      {
         // UpdaterInfo is compared by value through its Equals overload; two nulls are equal.
         return other != null &&
                other.SourceType == SourceType &&
                other.LastDateTimeUpdate == LastDateTimeUpdate &&
                (other.UpdaterInfo == UpdaterInfo || (UpdaterInfo != null && UpdaterInfo.Equals(other.UpdaterInfo))) &&
                other.IsHidePathAndUser == IsHidePathAndUser &&
                other.ScanTargetName.OrdinalEquals(ScanTargetName, false);
      }

      /// <summary>
      /// SourceType is narrowed to a byte before hashing. ScanTargetName is hashed with the Ordinal
      /// comparer, matching the ordinal comparison in Equals.
      /// </summary>
      public override int GetHashCode()
      {
         return (int)new HashCode(1024237422)
            .Add((Byte)SourceType)
            .Add(LastDateTimeUpdate)
            .Add(UpdaterInfo)
            .Add(IsHidePathAndUser)
            .Add(ScanTargetName, StringComparer.Ordinal);
      }

   }

   /// <summary>
   /// Three strings nested in SourceSettings; both equality and hashing go through ordinal string
   /// comparison.
   /// </summary>
   [MessagePackObject(false)]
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
      /// SourceSettings.Equals calls this when its own UpdaterInfo is not null. A null other gives
      /// false.
      /// </summary>
      public bool Equals(UpdaterInfo other)
      {
         return other != null &&
                TokenName.OrdinalEquals(other.TokenName, false) &&
                Email.OrdinalEquals(other.Email, false) &&
                Username.OrdinalEquals(other.Username, false);
      }

      public override int GetHashCode()
      {
         return (int)new HashCode(1024237422)
            .Add(TokenName, StringComparer.Ordinal)
            .Add(Email, StringComparer.Ordinal)
            .Add(Username, StringComparer.Ordinal);
      }

   }
}
