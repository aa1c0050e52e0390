/*
 * Broadcast contract carrying a ScanResult; callers pass only the result and get a new message id,
 * while serializers use the two-argument constructor.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ScanFinishedMessage : BroadcastMessage
    {
        public ScanFinishedMessage(ScanResult result)
            : this(Guid.NewGuid(), result)
        { }

        [JsonConstructor, SerializationConstructor]
        public ScanFinishedMessage(Guid id, ScanResult result) 
            : base(id) =>
            Result = result;

        [Key(1)]
        public ScanResult Result { get; }
    }
}
