/*
 * Source scan settings that add a list of configuration files, tagged as a MessagePack union
 * resolving to ScanSettings.
 */
using System.Collections.Generic;
using MessagePack;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface IConfigSettings : ISourceScanSettings
    {
        /// <summary>
        /// Конфигурационные файлы.
        /// </summary>
        IList<string> ConfigurationFiles { get; set; }
    }
}
