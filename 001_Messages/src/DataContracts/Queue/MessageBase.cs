/*
 * Root of the message hierarchy: holds the serialized Id at key 0, and the explicit
 * IMessageBase.SessionId reads and writes that same field, so the two never differ.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public abstract class MessageBase : IMessageBase
    {
        [IgnoreMember]
        Guid IMessageBase.SessionId {
            get => Id;
            set => Id = value;
        }

        [Key(0)]
        public Guid Id { get; private set; }

        protected MessageBase(Guid id)
        {
            Id = id;
        }
    }
}
