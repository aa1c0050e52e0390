/*
 * Describes a project with its settings id, source type, repository URL and languages. The
 * parameterless constructor lets serializers fill every member through setters, while the
 * three-argument one sets only Id, Name and SettingsId and leaves the rest at their defaults.
 */
using System;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.VFS.Enums;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.Enterprise
{
    using DataContracts.ScanSettings;

    [MessagePackObject(false)]
    public class ProjectWithSourceInfo
    {
        public ProjectWithSourceInfo()
        { }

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
        /// Json.NET writes SourceType and Languages as enum names instead of numbers; these
        /// converters have no effect on MessagePack.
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
