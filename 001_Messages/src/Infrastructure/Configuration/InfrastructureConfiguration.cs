using MessagePack;

namespace Messages.Infrastructure.Configuration
{
    /// <summary>
    /// Конфигурация, описывающая настройки и параметры инфраструктурных сервисов и клиентов.
    /// </summary>
    [MessagePackObject]
    public sealed class InfrastructureConfiguration : IInfrastructureConfiguration
    {
        /// <summary>
        /// Creates sub-configurations so they are never null after default construction;
        /// AssistantConfiguration is not created and stays null until set.
        /// </summary>
        public InfrastructureConfiguration()
        {
            Environment = new Environment();
            DataBaseConfiguration = new DataBaseConfiguration();
            ScanEnvironment = new ScanEnvironment();
            QueueCredentials = new QueueCredentials();
            LogOptions = new LogOptions();
        }

        /// <summary>
        /// Получает или задает параметры, описывающие окружение платформы.
        /// </summary>
        [Key("Environment")]
        public Environment Environment { get; set; }

        /// <summary>
        /// Получает или задает настройки, характерные для базы данных.
        /// </summary>
        [Key("DataBaseConfiguration")]
        public DataBaseConfiguration DataBaseConfiguration { get; set; }

        /// <summary>
        /// Получает или задает описание параметров сканирования.
        /// </summary>
        [Key("ScanEnvironment")]
        public ScanEnvironment ScanEnvironment { get; set; }

        /// <summary>
        /// Получает или задает параметры подключения к сервису очереди сообщений.
        /// </summary>
        [Key("QueueCredentials")]
        public QueueCredentials QueueCredentials { get; set; }

        /// <summary>
        /// Получает или задает опции для логирования.
        /// </summary>
        [Key("LogOptions")]
        public LogOptions LogOptions { get; set; }

        /// <summary>
        /// Получает или задает конфигурацию ассистента.
        /// </summary>
        [Key("AssistantConfiguration")]
        public AssistantConfiguration AssistantConfiguration { get; set; }
    }
}
