using MessagePack;

namespace Messages.Infrastructure.Configuration
{
    /// <summary>
    /// String keys make this a MessagePack map; renaming a key drops that value from older
    /// configuration data.
    /// </summary>
    [MessagePackObject]
    public sealed class DataBaseConfiguration
    {
        /// <summary>
        /// Путь к директории, содержащей базу данных ReportsStore.
        /// </summary>
        [Key("DataBaseDirectory")]
        public string DataBaseDirectory { get; set; }

        /// <summary>
        /// Режим хранения размещения базы данных
        /// </summary>
        [Key("StorageMode")]
        public StorageMode StorageMode { get; set; }

        /// <summary>
        /// Строка подключения к единой БД
        /// </summary>
        [Key("DataBaseConnectionString")]
        public string DataBaseConnectionString { get; set; }

        /// <summary>
        /// Содержимое открытого ключа клиентского сертификата при подключении через tls
        /// </summary>
        [Key("ClientCert")]
        public string ClientCert { get; set; }

        /// <summary>
        /// Содержимое закрытого ключа клиентского сертификата при подключении через tls
        /// </summary>
        [Key("ClientCertKey")]
        public string ClientCertKey { get; set; }

        /// <summary>
        /// Содержимое сертификата УЦ при подключении через tls
        /// </summary>
        [Key("CaCert")]
        public string CaCert { get; set; }
    }
}
