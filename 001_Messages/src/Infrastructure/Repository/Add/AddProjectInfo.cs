/*
 * Carries a project and its scan settings as an immutable MessagePack array, with Project at index
 * 0 and Settings at index 1. Because the properties have no setters, the marked constructor is how
 * MessagePack rebuilds the object.
 */
using MessagePack;
using Messages.DataContracts;
using Messages.DataContracts.ScanSettings;
using Newtonsoft.Json;
using Utilities.Serialization.Json.Converters;

namespace Messages.Infrastructure.Repository.Add
{
    [MessagePackObject]
    public class AddProjectInfo
    {
        [SerializationConstructor]
        public AddProjectInfo(Project project, ScanSettings settings)
        {
            Project = project;
            Settings = settings;
        }

        [Key(0)] 
        public Project Project { get; }

        /// <summary>
        /// Json.NET reads and writes this property through the named converter; MessagePack ignores
        /// this attribute.
        /// </summary>
        [JsonConverter(typeof(AbstractionResolveConverter<ScanSettings>))]
        [Key(1)]
        public ScanSettings Settings { get; }
    }
}
