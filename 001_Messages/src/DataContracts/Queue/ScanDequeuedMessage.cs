/*
 * Broadcast contract naming a scan result by id; the one-argument constructor gives the message a
 * fresh Guid, and the two-argument one restores a serialized id.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ScanDequeuedMessage : BroadcastMessage
    {
        public ScanDequeuedMessage(Guid scanResultId)
            : this(Guid.NewGuid(), 
                  scanResultId)
        { }

        [JsonConstructor, SerializationConstructor]
        public ScanDequeuedMessage(Guid id, Guid scanResultId)
            : base(id) =>
            ScanResultId = scanResultId;

        [Key(1)]
        public Guid ScanResultId { get; }
    }
}
