using System.Collections.Generic;
using MessagePack;
using Messages.AI3.ScanParameters;

namespace Messages.DataContracts.ScanParameters
{
    /// <summary>
    /// Represents binary analysis scan parameters.
    /// </summary>
    [MessagePackObject]
    public sealed class BinaryScanParameters : CoreParametersBase
    {
        /// <summary>
        /// <para>Gets or sets entry points for binary scan.</para>
        /// </summary>
        [Key("EntryPoints")]
        public IEnumerable<EntryPoint> EntryPoints { get; set; }

        /// <summary>
        /// <para>Gets or sets number of signature variants to create.</para>
        /// <para>Default value: 0.</para>
        /// </summary>
        [Key("SargNum")]
        public int SargNum { get; set; }

        /// <summary>
        /// <para>Gets or sets length in bytes of signature.</para>
        /// <para>Default value: 0</para>
        /// </summary>
        [Key("SargLen")]
        public int SargLen { get; set; }

        /// <summary>
        /// <para>Gets or sets base block addresses.</para>
        /// </summary>
        [Key("BbAddresses")]
        public string[] BbAddresses { get; set; }

        /// <summary>
        /// <para>Gets or sets if searching for vulnerabilities using built-in mechanism (taint and patternmatching analysis).</para>
        /// <para>Default value: false.</para>
        /// </summary>
        [Key("UseIssueScan")]
        public bool UseIssueScan { get; set; }

        /// <summary>
        /// <para>Gets or sets if using taint scanner for finding vulnerabilities without sink functions (when using BinaryScanParameters.UseIssueScan).</para>
        /// <para>Default value: false.</para>
        /// </summary>
        [Key("UseTaintScan")]
        public bool UseTaintScan { get; set; }

        /// <summary>
        /// <para>Gets or sets if using pattern matching scanner for finding vulnerabilities without sink functions (when using BinaryScanParameters.UseIssueScan).</para>
        /// <para>Default value: false.</para>
        /// </summary>
        [Key("UsePatternmatchingScan")]
        public bool UsePatternmatchingScan { get; set; }
    }
}
