/*
 * Broadcast contract carrying a whole Project object; the short constructor mints a new message id
 * and the full one restores a given id on deserialization.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class ProjectUpdatedMessage : BroadcastMessage
    {
        public ProjectUpdatedMessage(Project project)
            : this(Guid.NewGuid(), 
                   project)
        { }

        [JsonConstructor, SerializationConstructor]
        public ProjectUpdatedMessage(Guid id, Project project) 
            : base(id) =>
            Project = project;

        [Key(1)] 
        public Project Project { get; }
    }
}
