/*
 * Pairs a local project id with a remote project id, serialized by MessagePack under keys equal to
 * the property names.
 */
using System;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class DisposableProjectInfo
    {
        [Key("LocalProjectId")]
        public Guid LocalProjectId { get; set; }
        
        [Key("RemoteProjectId")]
        public Guid RemoteProjectId { get; set; }
    }
}
