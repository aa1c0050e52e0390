/*
 * Reads and writes an abstract IssueBase by its concrete kind: the "class" property picks one of
 * six issue types on read, and the object's IssueType picks one on write. A private serializer
 * does the actual work, and its resolver hides converters on concrete IssueBase types, so it never
 * loops back here. A new concrete issue type needs a case in both switches.
 */
using System;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.Serialization
{
    internal sealed class IssueBaseConverter : JsonConverter
    {
        /// <summary>
        /// Built once and shared by all instances; its settings, not the caller's, govern how the
        /// concrete types are read and written.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings()
        {
            ContractResolver = BaseSpecifiedConcreteClassConverter<IssueBase>.GetResolver()
        });

        /// <summary>
        /// Concrete subtypes return false, so a property typed as IssueWeakness uses its default
        /// contract instead of this dispatch.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            // IssueBaseConverter used for self
            return objectType.IsAbstract && typeof(IssueBase).IsAssignableFrom(objectType);
        }

        public override bool CanWrite => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // JObject.Load needs the reader on an object start; buffering the whole object lets it
            // be read twice, once for the discriminator and once as the concrete type.
            var jObject = JObject.Load(reader);

            // The key is matched without regard to case, so "Class" or "CLASS" also works.
            if (!jObject.TryGetValue("class", StringComparison.OrdinalIgnoreCase, out var typeObj))
            {
                throw new JsonSerializationException("Can't find type property \"class\"");
            }

            var type = typeObj.ToObject<IssueType>();

            switch (type)
            {
                case IssueType.Weakness:
                    // Each case deserializes from a fresh reader over the buffered object.
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueWeakness));
                case IssueType.Vulnerability:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueVulnerability));
                case IssueType.Configuration:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueConfiguration));
                case IssueType.Fingerprint:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueFingerprint));
                case IssueType.BlackBox:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueBlackBox));
                case IssueType.YaraMatch:
                    return _serializer.Deserialize(jObject.CreateReader(), typeof(IssueYaraMatch));
            }

            throw new JsonSerializationException($"Can't find converter for \"{type}\" scan issue.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            var issue = ((IssueBase)value);

            // The object's IssueType property chooses the type passed to Serialize; its runtime
            // class is not consulted.
            switch (issue.IssueType)
            {
                case IssueType.Weakness:
                    _serializer.Serialize(writer, value, typeof(IssueWeakness));
                    return;
                case IssueType.Vulnerability:
                    _serializer.Serialize(writer, value, typeof(IssueVulnerability));
                    return;
                case IssueType.Configuration:
                    _serializer.Serialize(writer, value, typeof(IssueConfiguration));
                    return;
                case IssueType.Fingerprint:
                    _serializer.Serialize(writer, value, typeof(IssueFingerprint));
                    return;
                case IssueType.BlackBox:
                    _serializer.Serialize(writer, value, typeof(IssueBlackBox));
                    return;
                case IssueType.YaraMatch:
                    _serializer.Serialize(writer, value, typeof(IssueYaraMatch));
                    return;
            }

            // An IssueType outside the six cases fails instead of writing nothing.
            throw new JsonSerializationException($"Can't find converter for \"{issue.IssueType}\" scan issue.");
        }
    }
}
