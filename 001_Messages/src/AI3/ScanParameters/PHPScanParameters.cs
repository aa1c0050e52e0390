namespace Messages.AI3.ScanParameters
{
    using MessagePack;

    /// <summary>
    /// Parameters required to perform PHP scan.
    /// </summary>
    [MessagePackObject]
    public sealed class PHPScanParameters : CoreParametersBase
    {
        /// <summary>
        /// Gets or sets the root script folder path.
        /// </summary>
        [Key("ScriptRootFolderPath")]
        public string ScriptRootFolderPath { get; set; }
    }
}
