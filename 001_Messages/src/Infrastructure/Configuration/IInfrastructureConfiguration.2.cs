/*
 * Configuration contract with a read-only Environment and settable LogOptions. MessagePack
 * serializes it as a union tagged with MessageType.Unknown cast to int (0), deserializing into
 * InfrastructureConfiguration.
 */
using MessagePack;
using Utilities.Serialization.Json.Attributes;

namespace Messages.Infrastructure.Configuration
{
    [Union((int)Messages.Infrastructure.Enums.MessageType.Unknown, typeof(InfrastructureConfiguration))]
    [JsonAbstractDeserializeMap(typeof(InfrastructureConfiguration))]
    public interface IInfrastructureConfiguration
    {
        Environment Environment { get; }

        LogOptions LogOptions { get; set; }
    }
}
