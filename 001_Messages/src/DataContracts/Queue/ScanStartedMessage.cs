/*
 * Broadcast contract carrying a ScanResult together with its settings, which are typed only as the
 * IScanSettings interface; the short constructor mints a fresh message id.
 */
using System;
using MessagePack;
using Newtonsoft.Json;
using Messages.DataContracts.OldScanSettings.Abstract;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ScanStartedMessage : BroadcastMessage
    {
        public ScanStartedMessage(
            ScanResult result,
            IScanSettings settings
            )
            : this(Guid.NewGuid(),
                   result,
                   settings)
        { }

        /// <summary>
        /// Serializers use this constructor, passing back the original message id instead of
        /// minting a new one.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public ScanStartedMessage(
            Guid id,
            ScanResult result,
            IScanSettings settings
            )
            : base(id)
        {
            Result = result;
            Settings = settings;
        }

        [Key(1)]
        public ScanResult Result { get; }
        
        [Key(2)]
        public IScanSettings Settings { get; }
    }
}
