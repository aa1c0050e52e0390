/*
 * A project summary holding its id, name, settings id, source type, repository URL and languages,
 * serialized by MessagePack.
 */
using System;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.VFS.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject]
    public class ProjectWithSourceInfo
    {
        /// <summary>
        /// Lets serializers create the object and then set its properties. The other constructor
        /// fills only the id, name and settings id, leaving the rest at their defaults.
        /// </summary>
        public ProjectWithSourceInfo()
        {
        }

        public ProjectWithSourceInfo(Guid id, string name, Guid settingsId)
        {
            Id = id;
            Name = name;
            SettingsId = settingsId;
        }

        [Key("id")]
        public Guid Id { get; set; }

        [Key("name")]
        public string Name { get; set; }
        
        [Key("settingsId")]
        public Guid SettingsId { get; set; }

        /// <summary>
        /// StringEnumConverter makes JSON carry the enum name instead of its number; MessagePack
        /// ignores this attribute.
        /// </summary>
        [Key("sourceType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SourceType SourceType { get; set; }

        [Key("repositoryUrl")]
        public string RepositoryUrl { get; set; }
        
        [Key("languages")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ProgrammingLanguages Languages { get; set; }
    }
}
