/*
 * Queue contract carrying a ScanResult, its IScanSettings and an optional Polititcs string; the
 * two convenience constructors chain down to the full one and mint a fresh message id on the way.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Messages.DataContracts.OldScanSettings.Abstract;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class StartScanMessage : QueueMessage
    {
        /// <summary>
        /// Without a Polititcs value, the message is built with null, so readers must accept a null
        /// string here.
        /// </summary>
        public StartScanMessage(ScanResult scanResult, IScanSettings settings) : this(scanResult, settings, null)
        {
        }

        public StartScanMessage(
            ScanResult scanResult,
            IScanSettings settings,
            string polititcs
        )
            : this(
                    Guid.NewGuid(),
                    scanResult,
                    settings,
                    polititcs
            )
        { }

        /// <summary>
        /// This is the only constructor marked for both serializers, and it keeps the id it is
        /// given.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public StartScanMessage(
            Guid id,
            ScanResult scanResult,
            IScanSettings settings,
            string polititcs
            )
            : base(id)
        {
            ScanResult = scanResult;
            Polititcs = polititcs;
            Settings   = settings;
        }

        [Key(1)]
        public ScanResult ScanResult { get; }

        [Key(2)]
        public IScanSettings Settings { get; }

        [Key(3)]
        public string Polititcs { get; }
    }
}
