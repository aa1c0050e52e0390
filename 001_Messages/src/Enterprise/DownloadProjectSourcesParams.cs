/*
 * Names a project by Guid together with an output path string, serialized by MessagePack under
 * camel-case string keys.
 */
using System;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class DownloadProjectSourcesParams
    {
        [Key("projectId")]
        public Guid ProjectId { get; set; }

        [Key("outputPath")]
        public string OutputPath { get; set; }
    }
}
