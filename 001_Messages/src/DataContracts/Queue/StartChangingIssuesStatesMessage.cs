/*
 * Broadcast contract carrying a project id and a scan result id; the short constructor mints a
 * fresh message id with Guid.NewGuid.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class StartChangingIssuesStatesMessage : BroadcastMessage
    {
        public StartChangingIssuesStatesMessage(Guid projectId, Guid scanResultId)
            : this(Guid.NewGuid(),
                   projectId,
                   scanResultId)
        { }

        /// <summary>
        /// The full constructor restores a serialized message and keeps its original id.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public StartChangingIssuesStatesMessage(Guid id, Guid projectId, Guid scanResultId)
            : base(id)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
        }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Guid ScanResultId { get; }
    }
}
