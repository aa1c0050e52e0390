/*
 * Broadcast contract naming a scan result and its project by id and carrying a DeleteGroup flag;
 * the short constructor mints a fresh message id and chains to the full one, which serializers
 * use.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ScanResultRemovedMessage : BroadcastMessage
    {
        public ScanResultRemovedMessage(Guid scanResultId, Guid projectId, bool deleteGroup)
            : this(Guid.NewGuid(),
                   scanResultId,
                   projectId,
                   deleteGroup)
        { }

        [JsonConstructor, SerializationConstructor]
        public ScanResultRemovedMessage(Guid id, Guid scanResultId, Guid projectId, bool deleteGroup)
            : base(id)
        {
            ScanResultId = scanResultId;
            ProjectId = projectId;
            DeleteGroup = deleteGroup;
        }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public Guid ProjectId { get; }

        [Key(3)]
        public bool DeleteGroup { get; }
    }
}
