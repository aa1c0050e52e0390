/*
 * Holds a project id, a scan result id and an output folder path as settable properties at
 * MessagePack keys 0 to 2.
 */
using System;
using MessagePack;

namespace Messages.Infrastructure.Repository.Get
{
    [MessagePackObject]
    public class CreateScanResultDifferenceFileInfo
    {
        [Key(0)]
        public Guid ProjectId { get; set; }

        [Key(1)]
        public Guid ScanResultId { get; set; }

        [Key(2)]
        public string OutputFolderPath { get; set; }
    }
}
