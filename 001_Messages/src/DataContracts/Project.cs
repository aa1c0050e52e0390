/*
 * Holds a project's identity, creation time, settings link, type and file patterns under
 * camel-case MessagePack keys. Both serializers construct it through the three-argument
 * constructor, and Clone copies it by serializing and deserializing it.
 */
using MessagePack;
using Newtonsoft.Json;
using Messages.DataContracts.ScanSettings;
using System.Collections.Generic;
using System.Diagnostics;
using System;

namespace Messages.DataContracts
{
    [DebuggerDisplay("Name = {Name}")]
    [MessagePackObject(keyAsPropertyName: false)]
    public sealed partial class Project
    {
        [Key("id")]
        public Guid Id { get; private set; }

        [Key("creationDate")]
        public DateTime CreationDate { get; set; }

        [Key("settingsId")]
        public Guid SettingsId { get; }

        [Key("name")]
        public string Name { get; set; }

        [Key("projectType")]
        public ProjectType ProjectType { get; set; }

        [Key("filePatterns")]
        public IReadOnlyCollection<string> FilePatterns { get; set; }

        [JsonConstructor]
        [SerializationConstructor]
        public Project(Guid id, DateTime creationDate, Guid settingsId)
        {
            // An empty id is replaced by a fresh Guid, so no constructed project keeps Guid.Empty
            // as its Id.
            Id = (id == Guid.Empty) ? Guid.NewGuid() : id;
            CreationDate = creationDate;
            SettingsId = settingsId;
        }

        /// <summary>
        /// Stamps the current UTC time and binds the new project to the given settings' Id.
        /// </summary>
        public Project(ScanSettings.ScanSettings settings)
            : this(Guid.NewGuid(), DateTime.UtcNow, settings.Id)
        {
        }

        /// <summary>
        /// Copies through a MessagePack round trip with standard options, so the copy holds what
        /// the serialized form carries. With asCopy false, the default, the result gets a new Id;
        /// with asCopy true it keeps this project's Id.
        /// </summary>
        public Project Clone(bool asCopy = false)
        {
            var opt = MessagePackSerializerOptions.Standard;
            Project newProj = MessagePackSerializer.Deserialize<Project>(MessagePackSerializer.Serialize(this, opt), opt);

            if (!asCopy)
            {
                newProj.Id = Guid.NewGuid();
            }
            return newProj;
        }
    }
}
