/*
 * Adds a list of configuration files on top of the source and common scan settings.
 */
using System.Collections.Generic;

using MessagePack;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    [Union(0, typeof(ScanSettings))]
    public interface IConfigSettings : ISourceScanSettings, ICommonSettings
    {
        public IList<string> ConfigurationFiles { get; set; }
    }
}
