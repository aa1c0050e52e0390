using MessagePack;
using Utilities.Common.Net;

namespace Messages.Infrastructure.Configuration
{
    /// <summary>
    /// Конфигурация среды сканирования.
    /// </summary>
    [MessagePackObject]
    public sealed class ScanEnvironment
    {
        /// <summary>
        /// PreprocessingTimeout defaults to 3600 and the nested options are created so they are
        /// never null after construction.
        /// </summary>
        public ScanEnvironment()
        {
            PreprocessingTimeout = 3600;
            IncrementOptions = new IncrementOptions();
            DependencyCheckSettings = new DependencyCheckSettings();
        }

        /// <summary>
        /// Получает или задает таймаут выполнения препроцессора.
        /// </summary>
        [Key("PreprocessingTimeout")]
        public int PreprocessingTimeout { get; set; }

        /// <summary>
        /// Получает или задает настройки инкрементального сканирования.
        /// </summary>
        [Key("IncrementOptions")]
        public IncrementOptions IncrementOptions { get; set; }

        /// <summary>
        /// Получает или задает настройки для движка DependencyCheck.
        /// </summary>
        [Key("DependencyCheckSettings")]
        public DependencyCheckSettings DependencyCheckSettings { get; set; }

        /// <summary>
        /// Тип транспорта для взаимодействия с центральным сервером.
        /// </summary>
        [Key("CoreTransportConnectionType")]
        public TransportConnectionType CoreTransportConnectionType { get; set; }
    }
}
