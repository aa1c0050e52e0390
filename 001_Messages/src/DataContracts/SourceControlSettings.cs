/*
 * Carries repository connection and checkout options, which MessagePack serialises under string
 * keys. Value equality compares every member. The checkout directory is compared and hashed
 * without regard to case, so equal objects share a hash code. Clone makes an independent copy
 * through a serialise and deserialise round trip.
 */
using System;
using MessagePack;
using Messages.DataContracts.Enums;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;
using SourceControlCredentalsType = Messages.DataContracts.Enums.SourceControlCredentialsType;

namespace Messages.DataContracts
{
   /// <summary>
   /// With false, members are mapped only through their explicit Key attributes, and the string
   /// keys become field names in the encoded map.
   /// </summary>
   [MessagePackObject(false)]
   public sealed class SourceControlSettings : IEquatable<SourceControlSettings>
   {
      [Key("repositoryType")]
      public RepositoryType RepositoryType { get; set; }

      [Key("repositoryUrl")]
      public string RepositoryUrl { get; set; }

      [Key("checkoutDir")]
      public string CheckoutDir { get; set; }

      [Key("sourceControlCredentalsType")]
      public SourceControlCredentalsType SourceControlCredentalsType { get; set; }

      [Key("user")]
      public string User { get; set; }

      [Key("password")]
      public string Password { get; set; }

      [Key("catalog")]
      public string Catalog { get; set; }

      [Key("project")]
      public string Project { get; set; }

      [Key("branch")]
      public string Branch { get; set; }

      [Key("includeSubmodules")]
      public bool IncludeSubmodules { get; set; }

      [Key("updateSourcesBeforeScan")]
      public bool UpdateSourcesBeforeScan { get; set; }

      /// <summary>
      /// Nullable; the lifted == in Equals treats two nulls as equal.
      /// </summary>
      [Key("credentialsId")]
      public Guid? CredentialsId { get; set; }

      /// <summary>
      /// Every member carries a Key, so all of them pass through the round trip and the copy shares
      /// no references with this instance.
      /// </summary>
      public SourceControlSettings Clone()
      {
         var bytes = MessagePackSerializer.Serialize(this);
         return MessagePackSerializer.Deserialize<SourceControlSettings>(bytes);
      }

      /// <summary>
      /// Hashes each member that Equals compares. CheckoutDir uses OrdinalIgnoreCase so that paths
      /// differing only in case, which Equals treats as equal, also hash alike.
      /// </summary>
      public override int GetHashCode()
      {
         var value = new HashCode(-1677844065)
                     .Add((int)RepositoryType)
                     .AddText(RepositoryUrl)
                     .AddText(CheckoutDir, StringComparer.OrdinalIgnoreCase)
                     .Add((int)SourceControlCredentalsType)
                     .AddText(User)
                     .AddText(Password)
                     .AddText(Catalog)
                     .AddText(Project)
                     .AddText(Branch)
                     .Add(IncludeSubmodules)
                     .Add(UpdateSourcesBeforeScan)
                     .Add(CredentialsId);
         return (int)value;
      }

      /// <summary>
      /// A null other gives false. Strings use ordinal comparison, except CheckoutDir, whose
      /// comparison ignores case.
      /// </summary>
      public bool Equals(SourceControlSettings other)
      {
         return other != null &&
                RepositoryType == other.RepositoryType &&
                RepositoryUrl.OrdinalEquals(other.RepositoryUrl, true) &&
                CheckoutDir.OrdinalIgnoreCaseEquals(other.CheckoutDir, true) &&
                SourceControlCredentalsType == other.SourceControlCredentalsType &&
                User.OrdinalEquals(other.User, true) &&
                Password.OrdinalEquals(other.Password, true) &&
                Catalog.OrdinalEquals(other.Catalog, true) &&
                Project.OrdinalEquals(other.Project, true) &&
                Branch.OrdinalEquals(other.Branch, true) &&
                IncludeSubmodules == other.IncludeSubmodules &&
                UpdateSourcesBeforeScan == other.UpdateSourcesBeforeScan &&
                CredentialsId == other.CredentialsId;
      }
   }
}
