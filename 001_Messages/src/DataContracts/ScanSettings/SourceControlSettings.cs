/*
 * Describes where and how to fetch sources from version control, serialized with MessagePack under
 * string keys. Equals and GetHashCode cover the same members, and both treat CheckoutDir without
 * regard to case, so equal objects hash alike. SshKey takes part in neither, so two settings that
 * differ only in their key are equal. Clone makes a separate instance by serializing and then
 * deserializing.
 */
namespace Messages.DataContracts.ScanSettings
{
    using System;

    using AI.Common;

    using MessagePack;

    using Messages.DataContracts.Enums;

    using Utilities.Common;
    using Utilities.Common.Extensions;

    [MessagePackObject]
    public sealed class SourceControlSettings : IEquatable<SourceControlSettings>
    {
        [Key("repositoryType")]
        public RepositoryType RepositoryType { get; set; }

        [Key("repositoryUrl")]
        public string RepositoryUrl { get; set; }

        [Key("checkoutDir")]
        public string CheckoutDir { get; set; }

        [Key("sourceControlCredentalsType")]
        public SourceControlCredentialsType SourceControlCredentialsType { get; set; }

        [Key("user")]
        public string User { get; set; }

        [Key("password")]
        public string Password { get; set; }

        [Key("sshKey")]
        public string SshKey { get; set; }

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
        /// Nullable: two nulls compare equal, and null differs from any Guid.
        /// </summary>
        [Key("credentialsId")]
        public Guid? CredentialsId { get; set; }

        /// <summary>
        /// A round trip through MessagePack with standard options copies every [Key] member into a
        /// new instance. Changing the returned object does not affect this one.
        /// </summary>
        public SourceControlSettings Clone()
        {
            var defaultMessagePackOptions = MessagePackSerializerOptions.Standard;
            var serializedObject = MessagePackSerializer.Serialize(this, defaultMessagePackOptions);
            var result = MessagePackSerializer.Deserialize<SourceControlSettings>(serializedObject, defaultMessagePackOptions);

            return result;
        }

        public override int GetHashCode()
        {
            // Enum values are hashed as a byte. CheckoutDir is hashed with OrdinalIgnoreCase, so
            // paths that differ only in case, which Equals treats as equal, get the same hash.
            var hash = new AI.Common.HashCode(-1677844065);
            hash = hash.Add((byte)this.RepositoryType);
            hash = hash.AddText(this.RepositoryUrl, null);
            hash = hash.AddText(this.CheckoutDir, StringComparer.OrdinalIgnoreCase);
            hash = hash.Add((byte)this.SourceControlCredentialsType);
            hash = hash.AddText(this.User, null);
            hash = hash.AddText(this.Password, null);
            hash = hash.AddText(this.Catalog, null);
            hash = hash.AddText(this.Project, null);
            hash = hash.AddText(this.Branch, null);
            hash = hash.Add(this.IncludeSubmodules);
            hash = hash.Add(this.UpdateSourcesBeforeScan);
            hash = hash.Add(this.CredentialsId);

            return hash;
        }

        public bool Equals(SourceControlSettings other)
        {
            // A null other returns false. Strings are compared ordinally, with CheckoutDir
            // ignoring case.
            if(other != null &&
               this.RepositoryType == other.RepositoryType &&
               this.RepositoryUrl.OrdinalEquals(other.RepositoryUrl, true) &&
               this.CheckoutDir.OrdinalIgnoreCaseEquals(other.CheckoutDir, true) &&
               this.SourceControlCredentialsType == other.SourceControlCredentialsType &&
               this.User.OrdinalEquals(other.User, true) &&
               this.Password.OrdinalEquals(other.Password, true) &&
               this.Catalog.OrdinalEquals(other.Catalog, true) &&
               this.Project.OrdinalEquals(other.Project, true) &&
               this.Branch.OrdinalEquals(other.Branch, true) &&
               this.IncludeSubmodules == other.IncludeSubmodules &&
               this.UpdateSourcesBeforeScan == other.UpdateSourcesBeforeScan &&
               this.CredentialsId == other.CredentialsId)
            {
                return true;
            }

            return false;
        }
    }
}
