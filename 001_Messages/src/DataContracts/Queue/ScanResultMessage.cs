/*
 * Broadcast contract carrying a ScanResult, built like the other broadcasts: a fresh Guid becomes
 * the message id unless a stored one is being restored.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ScanResultMessage : BroadcastMessage
    {
        public ScanResultMessage(ScanResult result)
            : this(Guid.NewGuid(), result)
        { }

        [JsonConstructor, SerializationConstructor]
        public ScanResultMessage(Guid id, ScanResult result) 
            : base(id) =>
            Result = result;

        [Key(1)]
        public ScanResult Result { get; }
    }
}
