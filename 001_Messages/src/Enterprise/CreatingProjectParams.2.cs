/*
 * A MessagePack message carrying a source path and the list of paths excluded under it, keyed
 * sourcePath and excludedPaths.
 */
using System.Collections.Generic;
using AI.Domain.ScanSettings.Enums;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class CreatingProjectParams
    {
        [Key("sourcePath")]
        public string SourcePath { get; set; }

        [Key("excludedPaths")]
        public List<string> ExcludedPaths { get; set; }
    }
}
