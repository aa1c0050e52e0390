namespace Messages.AI3.ScanParameters
{
    using MessagePack;

    /// <summary>
    /// Parameters required to perform Go scan.
    /// </summary>
    [MessagePackObject]
    public sealed class GoScanParameters : CoreParametersBase
    {
        /// <summary>
        /// Gets or sets the root script folder path.
        /// </summary>
        [Key("ScriptRootFolderPath")]
        public string ScriptRootFolderPath { get; set; }
    }
}
