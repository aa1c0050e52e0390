/*
 * Groups the DependencyCheck settings: an auto-update flag, three URL strings and a database
 * folder. They are serialized as a MessagePack map under the given key strings. No defaults are
 * set, so a fresh instance has the flag false and every string null.
 */
using MessagePack;

namespace Messages.Infrastructure.Configuration
{
    /// <summary>
    /// Описывает настройки для DependencyCheck.
    /// </summary>
    [MessagePackObject]
    public sealed class DependencyCheckSettings
    {
        [Key("IsAutoUpdateEnabled")]
        public bool IsAutoUpdateEnabled { get; set; }

        [Key("AutoUpdateBaseUrl")]
        public string AutoUpdateBaseUrl { get; set; }

        [Key("AutoUpdateModifiedUrl")]
        public string AutoUpdateModifiedUrl { get; set; }

        [Key("DataBaseFolder")]
        public string DataBaseFolder { get; set; }

        [Key("AutoUpdateRetireJsUrl")]
        public string AutoUpdateRetireJsUrl { get; set; }
    }
}
