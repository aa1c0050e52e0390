namespace Messages.AI3.ScanParameters
{
    using AI.Domain.ScanSettings.Enums;
    using MessagePack;

    /// <summary>
    /// Parameters required to perform a static analysis source code scan against C# projects using JSA.NET.
    /// </summary>
    [MessagePackObject]
    public sealed class JsaNetScanParameters : CoreParametersBase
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
    }
}
