/*
 * Newtonsoft.Json converter for members typed as an abstract IssueDescriptionBase, choosing the
 * concrete class from an issueType value. Vulnerability, Weakness, Configuration, BlackBox,
 * YaraMatch and Pygrep map to IssueDescription, and Fingerprint maps to
 * IssueFingerprintDescription. Any other type, such as Sca or FingerprintSca, fails in both
 * directions with JsonSerializationException. Concrete classes go through one static serializer
 * that uses a resolver from BaseSpecifiedConcreteClassConverter.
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
    internal sealed class IssueDescriptionConverter : JsonConverter
    {
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings { ContractResolver = BaseSpecifiedConcreteClassConverter<IssueDescriptionBase>.GetResolver() });

        public override bool CanConvert(Type objectType) => objectType.IsAbstract && typeof(IssueDescriptionBase).IsAssignableFrom(objectType);
        public override bool CanWrite => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // The object is buffered so its issueType can be read first. A fresh reader over it
            // then feeds the chosen class with every property, issueType included.
            var jObject = JObject.Load(reader);
            // The lookup ignores case, so "IssueType" also matches. A missing property stops
            // reading with an exception.
            if (!jObject.TryGetValue("issueType", StringComparison.OrdinalIgnoreCase, out var typeToken))
                throw new JsonSerializationException("Can't find type property \"issueType\"");
            var type = typeToken.ToObject<IssueType>();
            return type switch
            {
                IssueType.Vulnerability
                or IssueType.Weakness
                or IssueType.Configuration
                or IssueType.BlackBox
                or IssueType.YaraMatch
                or IssueType.Pygrep => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueDescription)),
                IssueType.Fingerprint => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueFingerprintDescription)),
                _ => throw new JsonSerializationException($"Can't find converter for \"{type}\" description.")
            };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            var issueDescription = (IssueDescriptionBase)value;
            // Dispatch uses the instance's IssueType, so this mapping must stay identical to the
            // one in ReadJson for values to round-trip.
            switch (issueDescription.IssueType)
            {
                case IssueType.Vulnerability:
                case IssueType.Weakness:
                case IssueType.Configuration:
                case IssueType.BlackBox:
                case IssueType.YaraMatch:
                case IssueType.Pygrep:
                    _serializer.Serialize(writer, value, typeof(IssueDescription));
                    return;
                case IssueType.Fingerprint:
                    _serializer.Serialize(writer, value, typeof(IssueFingerprintDescription));
                    return;
                default: throw new JsonSerializationException($"Can't find converter for \"{issueDescription.IssueType}\" description.");
            }
        }
    }
}
