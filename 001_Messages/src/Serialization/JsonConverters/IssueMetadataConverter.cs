/*
 * Newtonsoft.Json converter for members typed as an abstract IssueBaseMetadata, mapping an
 * issueType value to a concrete metadata class. Vulnerability, Weakness, Configuration, BlackBox,
 * YaraMatch and Pygrep map to IssueMetadata, Fingerprint maps to IssueFingerprintMetadata, and
 * anything else ends in JsonSerializationException. CanWrite keeps the base default of true, so
 * WriteJson is used too.
 */
using Messages.DataContracts.Description;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Utilities.Serialization.MessagePack;
namespace Messages.Serialization.JsonConverters
{
    internal sealed class IssueMetadataConverter : JsonConverter
    {
        /// <summary>
        /// Shared by all calls. The concrete metadata classes are read and written through it
        /// instead of the serializer passed in.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings { ContractResolver = BaseSpecifiedConcreteClassConverter<IssueBaseMetadata>.GetResolver() });

        public override bool CanConvert(Type objectType) => objectType.IsAbstract && typeof(IssueBaseMetadata).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Buffering the object lets the discriminator be read before the target class is
            // known. The fresh reader then replays every property, issueType included.
            var jObject = JObject.Load(reader);
            if (!jObject.TryGetValue("issueType", StringComparison.OrdinalIgnoreCase, out var typeToken))
                throw new JsonSerializationException("Can't find type property \"issueType\"");
            var type = typeToken.ToObject<IssueType>();
            // Example: an issueType that converts to IssueType.Fingerprint gives
            // IssueFingerprintMetadata, while IssueType.Sca reaches the default arm and throws.
            return type switch
            {
                IssueType.Vulnerability
                or IssueType.Weakness
                or IssueType.Configuration
                or IssueType.BlackBox
                or IssueType.YaraMatch
                or IssueType.Pygrep => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueMetadata)),
                IssueType.Fingerprint => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueFingerprintMetadata)),
                _ => throw new JsonSerializationException($"Can't find converter for \"{type}\" metadata.")
            };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            var issueMetadata = (IssueBaseMetadata)value;
            // The instance's IssueType, not its runtime class, selects the declared type passed to
            // the shared serializer.
            switch (issueMetadata.IssueType)
            {
                case IssueType.Vulnerability:
                case IssueType.Weakness:
                case IssueType.Configuration:
                case IssueType.BlackBox:
                case IssueType.YaraMatch:
                case IssueType.Pygrep:
                    _serializer.Serialize(writer, value, typeof(IssueMetadata));
                    return;
                case IssueType.Fingerprint:
                    _serializer.Serialize(writer, value, typeof(IssueFingerprintMetadata));
                    return;
                default: throw new JsonSerializationException($"Can't find converter for \"{issueMetadata.IssueType}\" metadata.");
            }
        }
    }
}
