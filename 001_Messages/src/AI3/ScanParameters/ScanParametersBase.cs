namespace Messages.AI3.ScanParameters
{
    using System.Collections.Generic;
    using AI.Domain.Scan.Enums;
    using MessagePack;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Utilities.Serialization.Json.Converters;

    /// <summary>
    /// Generic Parameters required to perform a scan.
    /// </summary>
    [MessagePackObject]
    public abstract class ScanParametersBase
    {
        /// <summary>
        /// Gets or sets the analysis type for a scan.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [Key("ScanType")]
        public ScanType ScanType { get; set; }

        /// <summary>
        /// Gets or sets the logging directory.
        /// </summary>
        [Key("LogsDirectory")]
        public string LogsDirectory { get; set; }

        /// <summary>
        /// Gets or sets the temp directory.
        /// </summary>
        [Key("TempDirectory")]
        public string TempDirectory { get; set; }

        /// <summary>
        /// Gets or sets the custom scan string of named parameters.
        /// </summary>
        [Key("VariableParameters")]
        public string VariableParameters { get; set; }

        /// <summary>
        ///    Gets or sets the names of file formats to skip during a scan.
        ///    This is a collection property.
        ///    Use values like ".txt" ".png".
        /// </summary>
        [Key("SkipFileFormats")]
        public IEnumerable<string> SkipFileFormats { get; set; }

        /// <summary>
        /// Gets or sets the complete names of files and folders to skip during a scan.
        /// This is a collection property.
        /// </summary>
        [Key("SkipFilesFolders")]
        public IEnumerable<string> SkipFilesFolders { get; set; }

        /// <summary>
        /// Gets or sets the collection of the source code object types used for a pattern matching.
        /// </summary>
        [Key("SkipTypes")]
        public IEnumerable<string> SkipTypes { get; set; }

        /// <summary>
        /// Gets or sets a collection of expressions to filter BlackBox scan nodes.
        /// </summary>
        [Key("NodesExclusionFilter")]
        public IEnumerable<string> NodesExclusionFilter { get; set; }
        
        /// <summary>
        /// Gets or sets preprocessing scan timeout.
        /// </summary>
        [Key("PreprocessingTimeout")]
        public int PreprocessingTimeout { get; set; }
    }
}
