using MessagePack;

namespace Messages.Infrastructure.Configuration
{
    /// <summary>
    /// Описывает облегченную конфигурацию, необходимую для инициализации инфраструктурных сервисов и клиентов.
    /// </summary>
    [MessagePackObject]
    public class LightInfrastructureConfiguration : IInfrastructureConfiguration
    {
        /// <summary>
        /// Keys are lowercase here, unlike the Environment and LogOptions keys in the full
        /// configuration, so the two formats are not interchangeable.
        /// </summary>
        [Key("environment")]
        public Environment Environment { get; set; }

        [Key("logOptions")]
        public LogOptions LogOptions { get; set; }
    }
}
