/*
 * A MessagePack request carrying a remote project id, a source path and the paths excluded under
 * it.
 */
using System;
using System.Collections.Generic;
using AI.Domain.ScanSettings.Enums;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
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
