/*
 * Carries a local project Guid, a source path with its excluded paths, and optional Aie project
 * and branch Guids that stay null unless set.
 */
using System;
using System.Collections.Generic;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class StartRemoteScanParams
    {
        [Key("localProjectId")]
        public Guid LocalProjectId { get; set; }

        [Key("sourcePath")]
        public string SourcePath { get; set; }

        [Key("excludedPaths")]
        public List<string> ExcludedPaths { get; set; }

        [Key("aieProjectId")]
        public Guid? AieProjectId { get; set; }

        [Key("aieBranchId")]
        public Guid? AieBranchId { get; set; }
    }
}
