using System.Collections.Generic;
using MessagePack;
using Messages.AI3.ScanParameters;

namespace Messages.DataContracts.ScanParameters
{
    /// <summary>
    /// Represents configuration scan parameters.
    /// </summary>
    [MessagePackObject]
    public sealed class ConfigurationScanParameters : ScanParametersBase
    {
        /// <summary>
        /// <para>Gets or sets configuration files paths (and/or directories).</para>
        /// </summary>
        [Key("ConfFiles")]
        public IEnumerable<string> ConfFiles { get; set; }
    }
}
