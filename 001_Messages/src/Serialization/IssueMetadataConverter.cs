/*
 * Reads and writes abstract IssueBaseMetadata by its "issueType" property, choosing
 * IssueFingerprintMetadata for Fingerprint and IssueMetadata for the other five listed types. The
 * private serializer's resolver hides converters on concrete metadata types, so the delegated call
 * does not come back here.
 */
using System;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.Serialization
{
    internal sealed class IssueMetadataConverter : JsonConverter
    {
        /// <summary>
        /// Built once and shared; its settings, rather than those of the serializer passed in,
        /// shape the concrete metadata.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings()
        {
            ContractResolver = BaseSpecifiedConcreteClassConverter<IssueBaseMetadata>.GetResolver()
        });

        /// <summary>
        /// Only abstract metadata types match; concrete ones use their default contract.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            // IssueMetadataConverter used for self
            return objectType.IsAbstract && typeof(IssueBaseMetadata).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Buffers the object so its discriminator can be read before CreateReader replays it
            // for the concrete deserialization.
            var jObject = JObject.Load(reader);

            if (!jObject.TryGetValue("issueType", StringComparison.OrdinalIgnoreCase, out var typeObj))
            {
                throw new JsonSerializationException("Can't find type property \"issueType\"");
            }

            var type = typeObj.ToObject<IssueType>();

            switch (type)
            {
                case IssueType.Vulnerability:
                case IssueType.Weakness:
                case IssueType.Configuration:
                case IssueType.BlackBox:
                case IssueType.YaraMatch:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueMetadata));
                case IssueType.Fingerprint:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueFingerprintMetadata));
            }

            throw new JsonSerializationException($"Can't find converter for \"{type}\" metadata.");
        }

        /// <summary>
        /// WriteJson runs because JsonConverter.CanWrite defaults to true, even without the
        /// override that the other issue converters declare.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            var metadata = ((IssueBaseMetadata) value);

            // The metadata's IssueType property chooses the type, so its runtime class is not
            // consulted.
            switch (metadata.IssueType)
            {
                case IssueType.Vulnerability:
                case IssueType.Weakness:
                case IssueType.Configuration:
                case IssueType.BlackBox:
                case IssueType.YaraMatch:
                    _serializer.Serialize(writer, value, typeof(IssueMetadata));
                    return;
                case IssueType.Fingerprint:
                    _serializer.Serialize(writer, value, typeof(IssueFingerprintMetadata));
                    return;
            }

            // An IssueType outside the listed values throws instead of emitting nothing.
            throw new JsonSerializationException($"Can't find converter for \"{metadata.IssueType}\" metadata.");
        }
    }
}
