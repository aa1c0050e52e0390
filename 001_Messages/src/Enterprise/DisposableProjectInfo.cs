/*
 * Pairs a local project and branch Guid with a remote project and branch Guid; unlike the
 * camel-case contracts, its MessagePack keys repeat the PascalCase property names.
 */
using System;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class DisposableProjectInfo
    {
        [Key("LocalProjectId")]
        public Guid LocalProjectId { get; set; }

        [Key("LocalBranchId")]
        public Guid LocalBranchId { get; set; }

        [Key("RemoteProjectId")]
        public Guid RemoteProjectId { get; set; }

        [Key("RemoteBranchId")]
        public Guid RemoteBranchId { get; set; }
    }
}
