using MessagePack;
using Messages.DataContracts.ScanSettings;
using System.Collections.Generic;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    /// <summary>
    /// Settings for the hybrid pattern-matching and taint engine.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface IConfigSettings : ISourceScanSettings   
    {
        /// <summary>
        /// Paths of config files for current scan
        /// </summary>
        IList<string> ConfigurationFiles { get; set; }
    }
}
