namespace Messages.AI3.ScanParameters
{
    using MessagePack;

    /// <summary>
    /// Parameters required to perform Java scan.
    /// </summary>
    [MessagePackObject]
    public sealed class JavaScanParameters : CoreParametersBase
    {
        /// <summary>
        /// Gets or sets the root script folder path.
        /// </summary>
        [Key("ScriptRootFolderPath")]
        public string ScriptRootFolderPath { get; set; }

        /// <summary>
        /// Gets or sets the directory containing vulnerable dependencies.
        /// </summary>
        [Key("DependenciesDirectory")]
        public string DependenciesDirectory { get; set; }
    }
}
