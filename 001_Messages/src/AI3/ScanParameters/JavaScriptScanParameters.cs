namespace Messages.AI3.ScanParameters
{
    using System.Collections.Immutable;
    using MessagePack;

    /// <summary>
    /// Parameters required to perform JavaScript scan.
    /// </summary>
    [MessagePackObject]
    public sealed class JavaScriptScanParameters : CoreParametersBase
    {
        /// <summary>
        /// Gets or sets the root script folder path.
        /// </summary>
        [Key("ScriptRootFolderPath")]
        public string ScriptRootFolderPath { get; set; }
    }
}
