/*
 * Broadcast contract naming a project by id; the one-argument constructor adds a new Guid as
 * message id, while serializers call the two-argument one.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ProjectRemovedMessage : BroadcastMessage
    {
        public ProjectRemovedMessage(Guid projectId)
            : this(Guid.NewGuid(), 
                   projectId)
        { }

        [JsonConstructor, SerializationConstructor]
        public ProjectRemovedMessage(Guid id, Guid projectId)
            : base(id) =>
            ProjectId = projectId;

        [Key(1)]
        public Guid ProjectId { get; }
    }
}
