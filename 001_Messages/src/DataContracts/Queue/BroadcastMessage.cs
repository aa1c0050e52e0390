/*
 * Abstract message base that only forwards its id to MessageBase, adding no serialized members.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public abstract class BroadcastMessage : MessageBase
    {
        [SerializationConstructor]
        protected BroadcastMessage(Guid id) : base(id)
        {
        }
    }
}
