/*
 * Broadcast contract pairing a scan result id with a Stage, which receivers can test with
 * IsFinished or IsProcessing from StageExtensions; the short constructor mints a fresh message id.
 */
using System;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using AI.Domain.Scan.Enums;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ScanStageMessage : BroadcastMessage
    {
        public ScanStageMessage(Guid scanResultId, Stage stage)
            : this(Guid.NewGuid(), scanResultId, stage)
        { }

        [JsonConstructor, SerializationConstructor]
        public ScanStageMessage(Guid id, Guid scanResultId, Stage stage)
            : base(id)
        {
            ScanResultId = scanResultId;
            Stage = stage;
        }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public Stage Stage { get; }
    }
}
