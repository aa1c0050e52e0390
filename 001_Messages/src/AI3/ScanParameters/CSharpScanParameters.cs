using AI.Domain.ScanSettings.Enums;

using MessagePack;

namespace Messages.AI3.ScanParameters
{
    /// <summary>
    /// Parameters sent to the .NET engine; keys are names, so renaming a Key changes the wire
    /// format.
    /// </summary>
    [MessagePackObject]
    public sealed class CSharpScanParameters : CoreParametersBase
    {
        /// <summary>
        /// Copied from ICSharpSettings along with SolutionFile and WebSiteFolder.
        /// </summary>
        [Key("ProjectType")]
        public DotNetProjectType ProjectType { get; set; }

        [Key("SolutionFile")]
        public string SolutionFile { get; set; }

        /// <summary>
        /// Web site folder if solution is web
        /// </summary>
        [Key("WebSiteFolder")]
        public string WebSiteFolder { get; set; }
        
        /// <summary>
        /// How deep we need to go when decompiling binaries, 0 - don't decompile
        /// </summary>
        [Key("Deepness")]
        public int Deepness { get; set; }
        
        /// <summary>
        /// Should we decompile dependencies or not
        /// </summary>
        [Key("DecompileDependencies")]
        public bool DecompileDependencies { get; set; }

        /// <summary>
        /// Engine modes sent as given; they have no counterpart in ICSharpSettings.
        /// </summary>
        [Key("ThoroughMode")]
        public bool ThoroughMode { get; set; }

        [Key("HeuristicMode")]
        public bool HeuristicMode { get; set; }
    }
}
