/*
 * Abstract message base that only passes its id to MessageBase and adds no members of its own.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public abstract class QueueMessage : MessageBase
    {
        [SerializationConstructor]
        protected QueueMessage(Guid id) : base(id)
        {
        }
    }
}
