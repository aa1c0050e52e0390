namespace Messages.AI3.ScanParameters
{
    using System.Collections.Generic;
    using MessagePack;

    /// <summary>
    /// Parameters required to perform vulnerability scan.
    /// </summary>
    [MessagePackObject]
    public sealed class DependencyCheckScanParameters : ScanParametersBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether the dependency-check database auto update functionality is enabled.
        /// </summary>
        [Key("IsDependencyCheckAutoUpdateEnabled")]
        public bool IsDependencyCheckAutoUpdateEnabled { get; set; }

        /// <summary>
        /// Gets or sets the base URL to the Dependency-Check database update site.
        /// </summary>
        [Key("DependencyCheckAutoUpdateBaseUrl")]
        public string DependencyCheckAutoUpdateBaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the modified URL to the Dependency-Check database update sitel.
        /// </summary>
        [Key("DependencyCheckAutoUpdateModifiedUrl")]
        public string DependencyCheckAutoUpdateModifiedUrl { get; set; }

        /// <summary>
        /// Gets or sets the RetireJs store URL for Dependency-Check database update.
        /// </summary>
        [Key("DependencyCheckAutoUpdateRetireJsUrl")]
        public string DependencyCheckAutoUpdateRetireJsUrl { get; set; }

        /// <summary>
        /// Gets or sets the DependencyCheck database data folder.
        /// </summary>
        [Key("DependencyCheckDataBaseFolder")]
        public string DependencyCheckDataBaseFolder { get; set; }

        /// <summary>
        /// Gets or sets the additional directories to scan for dependencies.
        /// </summary>
        [Key("AdditionalDependenciesToScanDirectories")]
        public IEnumerable<string> AdditionalDependenciesToScanDirectories { get; set; }
    }
}
