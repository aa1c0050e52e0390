/*
 * Names an Aie project by Guid with a source path and a list of excluded paths, all under
 * camel-case MessagePack keys.
 */
using System;
using System.Collections.Generic;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class UpdateProjectSourcesParams
    {
        [Key("aieProjectId")]
        public Guid AieProjectId { get; set; }

        [Key("sourcePath")]
        public string SourcePath { get; set; }

        [Key("excludedPaths")]
        public List<string> ExcludedPaths { get; set; }
    }
}
