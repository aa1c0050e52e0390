/*
 * Newtonsoft.Json converter for members typed as an abstract IssueBase. On read it converts the
 * "class" property to IssueType and deserializes the whole object as the matching concrete issue
 * class. On write it picks that class from the instance's IssueType. Both switches list the same
 * nine issue types, so a new type needs a case in each, or it fails with
 * JsonSerializationException.
 */
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Utilities.Serialization.MessagePack;
namespace Messages.Serialization.JsonConverters
{
    internal sealed class IssueBaseConverter : JsonConverter
    {
        /// <summary>
        /// Created once and shared by every call. Concrete issue classes are read and written
        /// through it, not through the serializer passed to ReadJson or WriteJson.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings { ContractResolver = BaseSpecifiedConcreteClassConverter<IssueBase>.GetResolver() });
        /// <summary>
        /// Only abstract types qualify, so a member declared as a concrete issue class is handled
        /// without this dispatch.
        /// </summary>
        public override bool CanConvert(Type objectType) => objectType.IsAbstract && typeof(IssueBase).IsAssignableFrom(objectType);
        public override bool CanWrite => true;
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Loading the object consumes it from the reader. Each branch below reads it again
            // through a fresh reader, so the concrete class also sees the "class" property.
            var jObject = JObject.Load(reader);
            // The discriminator name is matched ignoring case, so "Class" also works. Without it
            // the object cannot be typed, and reading stops with an exception.
            if (!jObject.TryGetValue("class", StringComparison.OrdinalIgnoreCase, out var typeToken))
                throw new JsonSerializationException($"Can't find type property \"class\"");
            var type = typeToken.ToObject<IssueType>();
            // For example, a "class" value that converts to IssueType.Sca yields an IssueSca. An
            // IssueType with no arm here throws.
            return type switch
            {
                IssueType.Weakness => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueWeakness)),
                IssueType.Vulnerability => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueVulnerability)),
                IssueType.Configuration => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueConfiguration)),
                IssueType.Fingerprint => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueFingerprint)),
                IssueType.FingerprintSca => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueFingerprintSca)),
                IssueType.Sca => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueSca)),
                IssueType.BlackBox => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueBlackBox)),
                IssueType.YaraMatch => _serializer.Deserialize(jObject.CreateReader(), typeof(IssueYaraMatch)),
                IssueType.Pygrep => _serializer.Deserialize(jObject.CreateReader(), typeof(IssuePygrep)),
                _ => throw new JsonSerializationException($"Can't find converter for \"{type}\" scan issue.")
            };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            // The instance's IssueType, not its runtime class, chooses the declared type handed to
            // the shared serializer. A later read succeeds only if the output carries a "class"
            // property that ReadJson can convert back.
            var issue = (IssueBase)value;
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
                case IssueType.FingerprintSca:
                    _serializer.Serialize(writer, value, typeof(IssueFingerprintSca));
                    return;
                case IssueType.Sca:
                    _serializer.Serialize(writer, value, typeof(IssueSca));
                    return;
                case IssueType.BlackBox:
                    _serializer.Serialize(writer, value, typeof(IssueBlackBox));
                    return;
                case IssueType.YaraMatch:
                    _serializer.Serialize(writer, value, typeof(IssueYaraMatch));
                    return;
                case IssueType.Pygrep:
                    _serializer.Serialize(writer, value, typeof(IssuePygrep));
                    return;
                default: throw new JsonSerializationException($"Can't find converter for \"{issue.IssueType}\" scan issue.");
            }
        }
    }
}
