/*
 * Holds how to reach a version control repository: its type, location, credentials type, secrets
 * and whether to include submodules. Repository type, credentials type, the submodule flag and the
 * Azure token are init-only, while the other members stay settable. Clone copies the object
 * through a MessagePack round trip. Equals and GetHashCode work over the same eight members, so
 * instances that are equal by these rules can share hash-based collections.
 */
using System;
using AI.Common;
using Messages.DataContracts.Enums;
using Messages.Serialization;
using MessagePack;
using Utilities.Common.Extensions;

namespace Messages.DataContracts.ScanSettings
{
    /// <summary>
    /// Настройки для подключения к системам контроля версий
    /// </summary>
    [MessagePackObject]
    public sealed class VcsConnectionSettings : IEquatable<VcsConnectionSettings>
    {
        /// <summary>
        /// Тип репозитория
        /// </summary>
        [Key("repositoryType")]
        public RepositoryType RepositoryType { get; init; }

        /// <summary>
        /// URL/путь к репозиторию
        /// </summary>
        [Key("repositoryUrl")]
        public string RepositoryUrl { get; set; }

        /// <summary>
        /// Вид конфигурации доступа
        /// </summary>
        [Key("sourceControlCredentalsType")]
        public SourceControlCredentialsType SourceControlCredentialsType
        {
            get;
            // The init accessor allows assignment only while the object is being created, such as
            // in an object initializer.
            init;
        }

        /// <summary>
        /// Пользователь
        /// </summary>
        [Key("user")]
        public string User { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        [Key("password")]
        public string Password { get; set; }

        /// <summary>
        /// Приватный ключ
        /// </summary>
        [Key("sshKey")]
        public string SshKey { get; set; }

        /// <summary>
        /// Сканировать субмодули
        /// </summary>
        [Key("includeSubmodules")]
        public bool IncludeSubmodules { get; init; }

        /// <summary>
        /// This value is nullable. Equals treats two nulls as equal and treats a null against a
        /// value as different.
        /// </summary>
        [Key("credentialsId")]
        public Guid? CredentialsId { get; set; }

        /// <summary>
        /// Персональные токены доступа в Azure DevOps
        /// </summary>
        [Key("azurePersonalAccessToken")]
        public string AzurePersonalAccessToken
        {
            get;
            init;
        }

        /// <summary>
        /// Makes an independent copy by serializing to MessagePack bytes with the standard options
        /// and reading them back. Every keyed member, secrets included, is copied, and the
        /// init-only members are set on the new instance.
        /// </summary>
        public VcsConnectionSettings Clone()
        {
            var options = MessagePackSerializerOptions.Standard;
            byte[] serialized = MessagePackSerializer.Serialize(this, options);
            var res = MessagePackSerializer.Deserialize<VcsConnectionSettings>(serialized, options);
            return res;
        }

        public override int GetHashCode()
        {
            return new AI.Common.HashCode(-1677844065)
                .Add((int) this.RepositoryType)
                .AddText(this.RepositoryUrl)
                .Add(this.IncludeSubmodules)
                .Add((int) this.SourceControlCredentialsType)
                .AddText(this.User)
                .AddText(this.Password)
                .Add(this.CredentialsId)
                .Add(this.AzurePersonalAccessToken);
        }

        /// <summary>
        /// Null gives false. RepositoryUrl, User and Password go through OrdinalEquals with true as
        /// the last argument, while the Azure token uses plain string equality, which is ordinal
        /// and case-sensitive.
        /// </summary>
        public bool Equals(VcsConnectionSettings other)
        {
            return other != null && RepositoryType == other.RepositoryType
                && StringExtensions.OrdinalEquals(this.RepositoryUrl, other.RepositoryUrl, true)
                   && this.IncludeSubmodules == other.IncludeSubmodules
                   && this.SourceControlCredentialsType == other.SourceControlCredentialsType
                   && this.User.OrdinalEquals(other.User, true)
                   && this.Password.OrdinalEquals(other.Password, true)
                   && this.CredentialsId == other.CredentialsId
                   && this.AzurePersonalAccessToken == other.AzurePersonalAccessToken;
        }
    }
}
