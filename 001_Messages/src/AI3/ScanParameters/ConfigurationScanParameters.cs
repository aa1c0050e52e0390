namespace Messages.AI3.ScanParameters
{
    using System.Collections.Generic;
    using MessagePack;

    /// <summary>
    /// Parameters required to perform configuration scan.
    /// </summary>
    [MessagePackObject]
    public sealed class ConfigurationScanParameters : ScanParametersBase
    {
        /// <summary>
        /// Gets or sets the collection of *.conf files
        /// </summary>
        [Key("ConfFiles")]
        public IEnumerable<string> ConfFiles { get; set; }
    }
}
