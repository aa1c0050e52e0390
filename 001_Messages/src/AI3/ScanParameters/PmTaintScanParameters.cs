using System.Collections.Generic;
using System.Collections.Immutable;
using MessagePack;
using Messages.AI2.PmItems;
using Messages.DataContracts.PmTaint;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.AI3.ScanParameters
{
    /// <summary>
    /// Pattern matching scan parameters
    /// </summary>
    [MessagePackObject]
    public class PmTaintScanParameters : CoreParametersBase
    {
        /// <summary>
        /// List of patterns to scan upon
        /// </summary>
        [Key("Patterns")]
        public IEnumerable<PmRuleInfo> Patterns { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use new Pattern matching core
        /// </summary>
        [Key("UsePMCore")]
        public bool UsePMCore { get; set; } = true;

        /// <summary>
        /// Gets or sets languages for pattern matching scan
        /// </summary>
        [Key("PatternLanguages"), JsonProperty("PatternLanguages"), JsonConverter(typeof(StringEnumConverter))]
        public ProgrammingLanguages PatternLanguages { get; set; }

        /// <summary>
        /// Gets or sets languages for taint analysis
        /// </summary>
        [Key("TaintLanguages"), JsonProperty("TaintLanguages"), JsonConverter(typeof(StringEnumConverter))]
        public ProgrammingLanguages TaintLanguages { get; set; }

        /// <summary>
        /// Use Taint analysis core flag
        /// </summary>
        [Key("UseTaintCore")]
        public bool UseTaintCore { get; set; }

        /// <summary>
        /// Use legacy code analysis custom rules
        /// </summary>
        [Key("UseCustomPmRules")]
        public bool UseCustomPmRules { get; set; }
    }
}
