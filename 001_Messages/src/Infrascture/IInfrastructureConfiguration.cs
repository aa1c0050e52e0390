/*
 * Read-only view of infrastructure settings, except that LogOptions can be reassigned. The Union
 * tag 0 and the JSON map attribute both name InfrastructureConfiguration as the concrete type.
 */
using MessagePack;
using Utilities.Serialization.Json.Attributes;

namespace Messages.Infrascture
{
    [Union(0, typeof(InfrastructureConfiguration))]
    [JsonAbstractDeserializeMap(typeof(InfrastructureConfiguration))]
    public interface IInfrastructureConfiguration
    {
        public Environment Environment { get; }

        public DataBaseConfiguration DataBaseConfiguration { get; }

        public ScanEnvironment ScanEnvironment { get; }

        public QueueCredentials QueueCredentials { get; }

        public LogOptions LogOptions { get; set; }
    }
}
