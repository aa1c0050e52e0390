/*
 * Abstract message base that only passes its id to MessageBase and adds no serialized members.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public abstract class AutoAckQueueMessage : MessageBase
    {
        [SerializationConstructor]
        protected AutoAckQueueMessage(Guid id) : base(id)
        {
        }
    }
}
