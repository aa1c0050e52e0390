/*
 * Exposes the infrastructure environment, read-only here, and settable log options. MessagePack
 * maps the interface to InfrastructureConfiguration under union tag 0, and a JSON attribute names
 * the same class.
 */
using MessagePack;

using Utilities.Serialization.Json.Attributes;

namespace Messages.Infrastructure.Configuration
{
    [Union(0, typeof(InfrastructureConfiguration))]
    [JsonAbstractDeserializeMap(typeof(InfrastructureConfiguration))]
    public interface IInfrastructureConfiguration
    {
        public Environment Environment { get; }

        public LogOptions LogOptions { get; set; }
    }
}
