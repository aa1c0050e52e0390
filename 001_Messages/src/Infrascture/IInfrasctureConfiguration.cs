/*
 * Infrastructure settings: read-only environment, database, scan environment and queue
 * credentials, plus settable log options. MessagePack's Union attribute tags the interface with
 * key 0, so it deserializes as InfrasctureConfiguration.
 */
using MessagePack;
using Utilities.Serialization.Json.Attributes;

namespace Messages.Infrascture
{
    /// <summary>
    /// Infrastructure Configuration
    /// </summary>
    [Union(0, typeof(InfrasctureConfiguration))]
    [JsonAbstractDeserializeMap(typeof(InfrasctureConfiguration))]
    public interface IInfrasctureConfiguration
    {
        Environment Environment { get; }
        DataBaseConfiguration DataBaseConfiguration { get; }
        ScanEnvironment ScanEnvironment { get; }
        QueueCredentials QueueCredentials { get; }
        LogOptions LogOptions { get; set; }
    }
}
