/*
 * Broadcast contract carrying the ScanResult object itself rather than only its id; the short
 * constructor mints a fresh message id with Guid.NewGuid.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ScanEnqueuedMessage : BroadcastMessage
    {
        public ScanEnqueuedMessage(ScanResult scanResult)
            : this(Guid.NewGuid(),
                   scanResult) 
        { }

        [JsonConstructor, SerializationConstructor]
        public ScanEnqueuedMessage(Guid id, ScanResult scanResult) 
            : base(id) =>
            ScanResult = scanResult;

        [Key(1)]
        public ScanResult ScanResult { get; }
    }
}
