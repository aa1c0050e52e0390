using System.Collections.Generic;
using MessagePack;
using Messages.AI2;
using Messages.DataContracts.Enums;
using Messages.AI3.ScanParameters;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;

namespace Messages.DataContracts.ScanParameters
{
    /// <summary>
    /// Represents blackbox scan parameters.
    /// </summary>
    [MessagePackObject]
    public sealed class BlackBoxScanParameters : ScanParametersBase
    {
        /// <summary>
        /// <para>Gets or sets scan level.</para>
        /// </summary>
        [Key("Level")]
        public BlackBoxScanLevel Level { get; set; }

        /// <summary>
        /// <para>Gets or sets website URL.</para>
        /// <para>Default value: null.</para>
        /// </summary>
        [Key("Site")]
        public string Site { get; set; }
        
        /// <summary>
        /// <para>Gets or sets list with custom request headers.</para>
        /// </summary>
        [Key("CustomHeaders")]
        public IList<string[]> CustomHeaders { get; set; }

        /// <summary>
        /// <para>Gets or sets used authentication.</para>
        /// </summary>
        [Key("Authentication")]
        public BlackBoxAuthentication Authentication { get; set; }

        /// <summary>
        /// <para>Gets or sets configuration path.</para>
        /// </summary>
        [Key("ConfigPath")]
        public string ConfigPath { get; set; }

        /// <summary>
        /// <para>Gets or sets proxy settings.</para>
        /// </summary>
        [Key("ProxySettings")]
        public BlackBoxProxySettings ProxySettings { get; set; }

        /// <summary>
        /// <para>Gets or sets the network interface used for the vulnerability connection.</para>
        /// </summary>
        [Key("BindAddress")]
        public string BindAddress { get; set; }
    }
}
