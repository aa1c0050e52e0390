namespace Messages.AI3.ScanParameters
{
    using System.Collections.Generic;
    using Utilities.Common;
    using MessagePack;
    using AI.Domain.ScanSettings.BlackBox;
    using AI.Domain.ScanSettings.BlackBox.Enums;
    using Messages.AI2;

    /// <summary>
    /// Parameters required to perform a black box scan.
    /// </summary>
    [MessagePackObject]
    public sealed class BlackBoxScanParameters : ScanParametersBase
    {
        /// <summary>
        /// Gets or sets the scan depth of black box scan
        /// </summary>
        [Key("Level")]
        public BlackBoxScanLevel Level { get; set; }

        /// <summary>
        /// Gets or sets the site to scan.
        /// </summary>
        [Key("Site")]
        public string Site { get; set; }

        /// <summary>
        /// Gets or sets the headers to use in the scan.
        /// </summary>
        [Key("CustomHeaders")]
        public IList<string[]> CustomHeaders { get; set; }

        /// <summary>
        /// Gets or sets the authentication options for black box scan.
        /// </summary>
        [Key("Authentication")]
        public BlackBoxAuthentication Authentication { get; set; }

        /// <summary>
        /// Gets or sets config path.
        /// </summary>
        [Key("ConfigPath")]
        public string ConfigPath { get; set; }

        /// <summary>
        /// Gets or sets proxy settings.
        /// </summary>
        [Key("ProxySettings")]
        public BlackBoxProxySettings ProxySettings { get; set; }

        /// <summary>
        /// Gets or sets bind address for black box scanner.
        /// </summary>
        [Key("BindAddress")]
        public string BindAddress { get; set; }
    }
}
