/*
 * Reads and writes abstract ScanError types by the string "errorType". The ScanError.SealedHeirs
 * table maps that string to a concrete type on read and maps the object's ErrorType on write. A
 * private serializer whose resolver hides converters on concrete ScanError types does the work, so
 * it does not recurse into this converter.
 */
using System;
using Messages.DataContracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.Serialization
{
    internal sealed class ScanErrorConverter : JsonConverter
    {
        /// <summary>
        /// Built once and shared across instances; its settings, rather than the caller's, shape
        /// the output.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings()
        {
            ContractResolver = BaseSpecifiedConcreteClassConverter<ScanError>.GetResolver()
        });

        public override bool CanConvert(Type objectType)
        {
            // ScanErrorConverter used for self
            return objectType.IsAbstract && typeof(ScanError).IsAssignableFrom(objectType);
        }

        public override bool CanWrite => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var jObject = JObject.Load(reader);

            // The key is matched without regard to case, and its value is then read as a plain
            // string.
            if (!jObject.TryGetValue("errorType", StringComparison.OrdinalIgnoreCase, out var typeObj))
            {
                throw new JsonSerializationException("Can't find type property \"errorType\"");
            }

            var errorType = typeObj.ToObject<string>();

            // A string missing from SealedHeirs fails, so a new subtype needs its entry there
            // before this converter can read or write it.
            if (!ScanError.SealedHeirs.TryGetValue(errorType, out var concreateType))
            {
                throw new JsonSerializationException("Can't find converter for \"" + errorType + "\" scan error.");
            }

            return _serializer.Deserialize(jObject.CreateReader(), concreateType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            // The write path relies on ErrorType instead of the runtime type, so a value whose
            // ErrorType is not in the table throws.
            var errorType = ((ScanError)value).ErrorType;
            if (!ScanError.SealedHeirs.TryGetValue(errorType, out var concreateType))
            {
                throw new JsonSerializationException("Can't find converter for \"" + errorType + "\" scan error."    );
            }

            _serializer.Serialize(writer, value, concreateType);
        }
    }
}
