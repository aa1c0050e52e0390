using MessagePack;
using Messages.DataContracts;

namespace Messages.Infrastructure.Scan.Settings
{
    /// <summary>
    /// Optional constructor arguments give defaults to callers only; a deserialized message always
    /// takes the values it carries.
    /// </summary>
    [MessagePackObject]
    public sealed class ScanStartSettings : IStartServiceSettings
    {
        /// <summary>
        /// Rate limits default to 0, and FusConnectParams defaults to null, so consumers must treat
        /// those as unset rather than as a real limit or connection.
        /// </summary>
        public ScanStartSettings(string scanTarget, 
            int runTimeout = 2500, 
            bool scanAlreadyStored = false, 
            bool waitPrepeareProject = false, 
            bool delayСompletion = false, 
            FusConnectParams fusConnectParams = null, 
            double coresCpuRateLimit = 0,  
            double coresRamRateLimit = 0)
        {
            // Assignment order does not matter; each argument lands in its own property.
            RunTimeout = runTimeout;
            ScanTarget = scanTarget;
            ScanAlreadyStored = scanAlreadyStored;
            WaitPrepeareProject = waitPrepeareProject;
            DelayСompletion = delayСompletion;
            FusConnectParams = fusConnectParams;
            CoresCpuRateLimit = coresCpuRateLimit;
            CoresRamRateLimit = coresRamRateLimit;
        }

        /// <summary>
        /// Путь приложения
        /// </summary>
        [Key(0)]
        public string ScanTarget { get; }

        /// <summary>
        /// Таймаут запуска сканирования.
        /// </summary>
        [Key(1)]
        public int RunTimeout { get; }

        /// <summary>
        /// Флаг, определяющий нужно ли записывать результаты в БД после всех действий.
        /// </summary>
        [Key(2)]
        public bool ScanAlreadyStored { get; }
        /// <summary>
        /// Признак необходимости дождаться завершения постановки проекта на сканирование.
        /// </summary>
        [Key(3)]
        public bool WaitPrepeareProject { get; }

        /// <summary>
        /// Признак необходимости задержки завершения сканирования.
        /// </summary>
        [Key(4)]
        public bool DelayСompletion { get; }

        /// <summary>
        /// Параметры подключения к FuS
        /// </summary>
        [Key(5)]
        public FusConnectParams FusConnectParams { get; }

        /// <summary>
        /// Процент ресурсов CPU, выделенный для использования в процессе сканирования
        /// </summary>
        [Key(6)]
        public double CoresCpuRateLimit { get; }

        /// <summary>
        /// Процент ресурсов RAM, выделенный для использования в процессе сканирования
        /// </summary>
        [Key(7)]

        public double CoresRamRateLimit { get; }
    }
}
