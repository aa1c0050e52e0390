/*
 * Reads and writes abstract IssueDescriptionBase values keyed on "issueType". Five issue types
 * share IssueDescription, and Fingerprint alone gets IssueFingerprintDescription, in both
 * directions. A private serializer whose resolver hides converters on concrete description types
 * does the work, so it does not re-enter this converter.
 */
using System;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.Serialization
{
    internal sealed class IssueDescriptionConverter : JsonConverter
    {
        /// <summary>
        /// Built once and shared; the caller's serializer settings are not applied to the concrete
        /// description.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings()
        {
            ContractResolver = BaseSpecifiedConcreteClassConverter<IssueDescriptionBase>.GetResolver()
        });

        /// <summary>
        /// Only abstract description types match; concrete ones use their default contract.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            // IssueDescriptionConverter used for self
            return objectType.IsAbstract && typeof(IssueDescriptionBase).IsAssignableFrom(objectType);
        }

        public override bool CanWrite => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var jObject = JObject.Load(reader);

            // The key is matched without regard to case; the discriminator here is "issueType",
            // not the "class" key used for issues.
            if (!jObject.TryGetValue("issueType", StringComparison.OrdinalIgnoreCase, out var typeObj))
            {
                throw new JsonSerializationException("Can't find type property \"issueType\"");
            }

            var type = typeObj.ToObject<IssueType>();

            switch (type)
            {
                // Example: an object whose "issueType" is Weakness becomes an IssueDescription,
                // and one whose type is Fingerprint becomes an IssueFingerprintDescription.
                case IssueType.Vulnerability:
                case IssueType.Weakness:
                case IssueType.Configuration:
                case IssueType.BlackBox:
                case IssueType.YaraMatch:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueDescription));
                case IssueType.Fingerprint:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueFingerprintDescription));
            }

            throw new JsonSerializationException($"Can't find converter for \"{type}\" description.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            var description = ((IssueDescriptionBase) value);

            // The object's IssueType, not its runtime class, picks the declared type for writing.
            switch (description.IssueType)
            {
                case IssueType.Vulnerability:
                case IssueType.Weakness:
                case IssueType.Configuration:
                case IssueType.BlackBox:
                case IssueType.YaraMatch:
                    _serializer.Serialize(writer, value, typeof(IssueDescription));
                    return;
                case IssueType.Fingerprint:
                    _serializer.Serialize(writer, value, typeof(IssueFingerprintDescription));
                    return;
            }

            // Any IssueType outside both groups fails.
            throw new JsonSerializationException($"Can't find converter for \"{description.IssueType}\" description.");
        }
    }
}
