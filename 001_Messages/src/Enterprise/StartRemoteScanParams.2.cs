/*
 * A MessagePack request carrying a local project id, a source path and excluded paths, plus an
 * optional remote project id.
 */
using System;
using System.Collections.Generic;
using AI.Domain.ScanSettings.Enums;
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

        /// <summary>
        /// Nullable, so the request may leave the remote project id out.
        /// </summary>
        [Key("aieProjectId")]
        public Guid? AieProjectId { get; set; }
    }
}
