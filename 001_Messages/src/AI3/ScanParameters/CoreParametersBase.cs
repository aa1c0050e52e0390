namespace Messages.AI3.ScanParameters
{
    using System.Collections.Generic;
    using MessagePack;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Utilities.Serialization.Json.Converters;
    using Messages.DataContracts.Enums;

    /// <summary>
    /// Settings common to source code scans.
    /// </summary>
    [MessagePackObject]
    public abstract class CoreParametersBase : ScanParametersBase
    {
        /// <summary>
        /// Gets or sets the analysis type for a source code scan.
        /// </summary>
        [JsonConverter(typeof(StringBoolArrayFlagsEnumConverter))]
        [Key("AnalysisType")]
        public AnalysisType AnalysisType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to download dependency packages.
        /// </summary>
        [Key("DownloadDependencies")]
        public bool DownloadDependencies { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to unpack package format user files.
        /// </summary>
        [Key("UnpackUserPackages")]
        public bool UnpackUserPackages { get; set; }

        /// <summary>
        /// Gets or sets a value indicating how much computer resources can be taken by analyzer.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [Key("SysResourcesConsumption")]
        public SysResourcesConsumption SysResourcesConsumption { get; set; }

        /// <summary>
        /// Gets or sets the collection of full names of requested AppInspector Engine pattern groups.
        /// If the collection is empty or null all the available pattern groups will be loaded.
        /// </summary>
        [Key("ChecksToPerform")]
        public IEnumerable<string> ChecksToPerform { get; set; }

        /// <summary>
        /// Gets or sets the web application address for scan.
        /// </summary>
        [Key("SiteAddress")]
        public string SiteAddress { get; set; }

        /// <summary>
        /// Gets or sets the `site root url` for Site source code.
        /// Used by a receive events user interface to create direct links to source code issues.
        /// A user interface can accept its own `site root url` as a scan option, but if it's not set a client one will be used.
        /// </summary>
        [Key("SiteRootUrl")]
        public string SiteRootUrl { get; set; }

        /// <summary>
        /// Gets or sets Value of OS  of scan target .on which application is scanned   
        /// </summary>
        [Key("OSType")]
        public string OSType { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating if configuration will be used in AppInspector checks.
        /// </summary>
        [Key(nameof(UseConfiguration))]
        public bool UseConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the environment variables options for vulnerability scan. Pair of &lt;variable, value&gt;.
        /// </summary>
        [Key("EnvironmentVariables")]
        public string[][] EnvironmentVariables { get; set; }

        /// <summary>
        /// Gets or sets the specific project folder path which will be set as the root scan folder.
        /// Full scan path will be [ProjectPath][RootScanFolder].
        /// </summary>
        [Key("RootScanFolder")]
        public string RootScanFolder { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use vulnerability scheme for result.
        /// </summary>
        [Key("VulnerabilityScheme")]
        public bool VulnerabilityScheme { get; set; }

        /// <summary>
        /// Gets or sets the path to a custom rules XML file.
        /// </summary>
        [Key("CustomRulesFile")]
        public string CustomRulesFile { get; set; }
    }
}
