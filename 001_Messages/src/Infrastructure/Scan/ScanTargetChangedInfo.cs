/*
 * Holds a project id, a scan result id and a target path as public readonly fields in an immutable
 * struct, keyed 0 to 2 for MessagePack. A default instance has empty ids and a null path.
 */
using System;
using MessagePack;

namespace Messages.Infrastructure.Scan
{
    [MessagePackObject]
    public readonly struct ScanTargetChangedInfo
    {
        [Key(0)] 
        public readonly Guid ProjectId;
        [Key(1)]
        public readonly Guid ScanResultId;
        [Key(2)]
        public readonly string TargetPath;
        
        public ScanTargetChangedInfo(Guid projectId, Guid scanResultId, string targetPath)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
            TargetPath = targetPath;
        }
    }
}
