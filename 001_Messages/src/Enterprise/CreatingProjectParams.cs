/*
 * Carries a source path and a list of excluded paths, serialized by MessagePack under the keys
 * "sourcePath" and "excludedPaths".
 */
using System.Collections.Generic;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class CreatingProjectParams
    {
        [Key("sourcePath")]
        public string SourcePath { get; set; }

        [Key("excludedPaths")]
        public List<string> ExcludedPaths { get; set; }
    }
}
