/*
 * Broadcast contract carrying one scan result id; the parameterless constructor sends Guid.Empty
 * as that id.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class StopAgentMessage : BroadcastMessage
    {
        public StopAgentMessage() : this(Guid.Empty) {}
        public StopAgentMessage(Guid scanResutId) 
            : this(Guid.NewGuid(),
                   scanResutId)
        { }

        /// <summary>
        /// JsonProperty maps the JSON ScanResultId value onto the scanResutId parameter, a name
        /// that Json.NET would not otherwise match to that property.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public StopAgentMessage(Guid id, [JsonProperty(nameof(ScanResultId))] Guid scanResutId)
            : base(id) =>
            ScanResultId = scanResutId;

        [Key(1)]
        public Guid ScanResultId { get; }
    }
}
