/*
 * Holds two integer notification thresholds as a mutable MessagePack map. Each key string matches
 * its property name, and the key string, not the property name, is what goes on the wire.
 */
using MessagePack;

namespace Messages.Infrastructure.Configuration
{
    /// <summary>
    /// Описывает конфигурацию ассистента.
    /// </summary>
    [MessagePackObject]
    public class AssistantConfiguration
    {
        [Key("TipsFoundNotificationThreshold")]
        public int TipsFoundNotificationThreshold { get; set; }

        [Key("SimilarIssuesFoundNotificationThreshold")]
        public int SimilarIssuesFoundNotificationThreshold { get; set; }
    }
}
