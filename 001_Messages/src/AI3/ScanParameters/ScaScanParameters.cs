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
    /// Parameters for software composition analysis (SCA)
    /// </summary>
    public class ScaScanParameters : PmTaintScanParameters
    {
        /// <summary>
        /// Gets or sets languages 
        /// </summary>
        [Key("Languages"), JsonProperty("Languages"), JsonConverter(typeof(StringEnumConverter))]
        public ProgrammingLanguages Languages { get; set; }

        /// <summary>
        /// Gets or sets path to feeds directory
        /// </summary>
        [Key("FeedsDirectory"), JsonProperty("FeedsDirectory")]
        public string FeedsDirectory { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets dependencies paths for different languages
        /// </summary>
        [Key("DependenciesPaths"), JsonProperty("DependenciesPaths")]
        public IReadOnlyDictionary<ProgrammingLanguage, string> DependenciesPaths { get; set; } = new Dictionary<ProgrammingLanguage, string>();
    }
}
