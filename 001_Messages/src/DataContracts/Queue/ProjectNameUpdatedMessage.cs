/*
 * Broadcast contract carrying a project id and its new name; the short constructor mints a fresh
 * message id with Guid.NewGuid and chains to the full one, which serializers use to rebuild a
 * message with its original id.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ProjectNameUpdatedMessage : BroadcastMessage
    {
        public ProjectNameUpdatedMessage(Guid projectId, string name)
            : this(Guid.NewGuid(),
                   projectId,
                   name)
        {
        }
        [JsonConstructor, SerializationConstructor]
        public ProjectNameUpdatedMessage(Guid id, Guid projectId, string name)
            : base(id)
        {
            ProjectId = projectId;
            Name = name;
        }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public string Name { get; }
    }
}
