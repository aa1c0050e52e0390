namespace Messages.AI3.ScanParameters
{
    using AI.Domain.ScanSettings.Enums;
    using MessagePack;

    /// <summary>
    /// Parameters required to perform source code Dot Net scan.
    /// </summary>
    [MessagePackObject]
    public sealed class CSharpWinOnlyScanParameters : CoreParametersBase
    {
        /// <summary>
        /// Gets or sets the project type which determines if the scan should recursively check the sub folders of run location.
        /// </summary>
        [Key("ProjectType")]
        public DotNetProjectType ProjectType { get; set; }

        /// <summary>
        /// Gets or sets the solution file to be scanned for single project or multi csproj files.
        /// </summary>
        [Key("SolutionFile")]
        public string SolutionFile { get; set; }

        /// <summary>
        /// Gets or sets the web site folder to be scanned for WebSite DotNet applications.
        /// </summary>
        [Key("WebSiteFolder")]
        public string WebSiteFolder { get; set; }

        /// <summary>
        /// Gets or sets the package analysis depth level.
        /// </summary>
        [Key("Deepness")]
        public int Deepness { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to decompile dependencies.
        /// </summary>
        [Key("DecompileDependencies")]
        public bool DecompileDependencies { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the thorough analysis mode is enabled.
        /// </summary>
        [Key("ThoroughMode")]
        public bool ThoroughMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether heuristic taint analysis mode is enabled.
        /// </summary>
        [Key("HeuristicMode")]
        public bool HeuristicMode { get; set; }
    }
}
