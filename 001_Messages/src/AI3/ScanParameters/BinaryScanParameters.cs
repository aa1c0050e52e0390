/*
 * MessagePack message of binary-scan inputs on top of CoreParametersBase, with entry points,
 * address data and switches for the issue, taint and pattern-matching scans.
 */
using System.Collections.Generic;

using MessagePack;

namespace Messages.AI3.ScanParameters
{
    [MessagePackObject]
    public sealed class BinaryScanParameters : CoreParametersBase
    {
        /// <summary>
        /// Keys are strings, so a property may be renamed as long as its Key text stays unchanged.
        /// </summary>
        [Key("EntryPoints")]
        public IEnumerable<EntryPoint> EntryPoints { get; set; }
        [Key("SargNum")]
        public int SargNum { get; set; }
        [Key("SargLen")]
        public int SargLen { get; set; }
        [Key("BbAddresses")]
        public string[] BbAddresses { get; set; }
        [Key("UseIssueScan")]
        public bool UseIssueScan { get; set; }
        [Key("UseTaintScan")]
        public bool UseTaintScan { get; set; }
        [Key("UsePatternmatchingScan")]
        public bool UsePatternmatchingScan { get; set; }
    }
}
