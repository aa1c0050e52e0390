/*
 * Broadcast contract carrying a ScanAppType and a rules hash code as an int; the short constructor
 * mints a new message id and chains to the one serializers use.
 */
using System;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class SastRulesChangedMessage : BroadcastMessage
    {
        public SastRulesChangedMessage(ScanAppType type, int rulesHashcode)
            : this(Guid.NewGuid(),
                   type,
                   rulesHashcode)
        { }

        [JsonConstructor, SerializationConstructor]
        public SastRulesChangedMessage(Guid id, ScanAppType type, int rulesHashcode)
            : base(id)
        {
            Type = type;
            RulesHashcode = rulesHashcode;
        }
        /// <summary>
        /// Integer keys fix MessagePack array positions, so renumbering them breaks reading data
        /// written earlier.
        /// </summary>
        [Key(1)]
        public ScanAppType Type { get; }

        [Key(2)]
        public int RulesHashcode { get; }
    }
}
