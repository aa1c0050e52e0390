/*
 * Broadcast contract carrying only a rules hash code as an int; the one-argument constructor mints
 * a fresh message id, and the two-argument one restores a serialized id.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class YaraRulesChangedMessage : BroadcastMessage
    {
        public YaraRulesChangedMessage(int rulesHashcode)
            : this(Guid.NewGuid(), 
                   rulesHashcode)
        { }

        [JsonConstructor, SerializationConstructor]
        public YaraRulesChangedMessage(Guid id, int rulesHashcode)
            : base(id) =>
            RulesHashcode = rulesHashcode;

        [Key(1)]
        public int RulesHashcode { get; }
    }
}
