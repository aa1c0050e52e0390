/*
 * Broadcast contract carrying a project count as a long; callers pass only the count and get a
 * fresh message id from Guid.NewGuid.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ProjectsCountMessage : BroadcastMessage
    {
        public ProjectsCountMessage(long count)
            : this(Guid.NewGuid(), 
                   count)
        { }

        [JsonConstructor, SerializationConstructor]
        public ProjectsCountMessage(Guid id, long count)
            : base(id) =>
            Count = count;

        [Key(1)]
        public long Count { get; }
    }
}
