using MessagePack;
using Messages.DataContracts;
using System;

namespace Messages.Infrastructure.Configuration
{
    /// <summary>
    /// String keys, so fields can be added without breaking older readers that ignore unknown keys.
    /// </summary>
    [MessagePackObject]
    public sealed class Environment
    {
        /// <summary>
        /// Фактический каталог запуска приложения.
        /// </summary>
        [Key("BaseDirectory")]
        public string BaseDirectory { get; set; }

        /// <summary>
        /// Каталог с данными приложения.
        /// </summary>
        [Key("ApplicationDataDirectory")]
        public string ApplicationDataDirectory { get; set; }

        /// <summary>
        /// Каталог с логами.
        /// </summary>
        [Key("LogDirectory")]
        public string LogDirectory { get; set; }

        /// <summary>
        /// Каталог для размещения временных файлов.
        /// </summary>
        [Key("TempDirectory")]
        public string TempDirectory { get; set; }

        /// <summary>
        /// ApplicationName.
        /// </summary>
        [Key("ApplicationName")]
        public string ApplicationName { get; set; }

        /// <summary>
        /// Версия установщика.
        /// </summary>
        [Key("InstalatorVersion")]
        public ComponentVersion InstalatorVersion { get; set; }

        /// <summary>
        /// Версия клиентского приложения.
        /// </summary>
        [Key("ClientVersion")]
        public ComponentVersion ClientVersion { get; set; }

        /// <summary>
        /// Имя подкаталога.
        /// </summary>
        [Key("SubFolderName")]
        public string SubFolderName { get; set; }

        /// <summary>
        /// AgentAccessTokenId.
        /// </summary>
        [Key("AgentAccessTokenId")]
        public Guid AgentAccessTokenId { get; set; }
    }
}
