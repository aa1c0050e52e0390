/*
 * Queue contract holding a project name and a politics string; the short constructor adds a fresh
 * message id and chains to the full one.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public sealed class RunProjectWorkerMessage : QueueMessage
    {
        public RunProjectWorkerMessage(string projectName, string politics)
            : this(Guid.NewGuid(), 
                   projectName, politics) { }

        /// <summary>
        /// Only MessagePack is pointed at this constructor; unlike the broadcast messages, it has
        /// no JsonConstructor attribute.
        /// </summary>
        [SerializationConstructor]
        public RunProjectWorkerMessage(Guid id, string projectName, string politics) 
            : base(id)
        {
            ProjectName = projectName;
            Politics = politics;
        }

        [Key(1)]
        public string ProjectName { get; }

        [Key(2)]
        public string Politics{ get; }
    }
}
