/*
 * A MessagePack message naming a project id and an output path, keyed projectId and outputPath.
 */
using System;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class DownloadProjectSourcesParams
    {
        [Key("projectId")]
        public Guid ProjectId { get; set; }

        [Key("outputPath")]
        public string OutputPath { get; set; }
    }
}
