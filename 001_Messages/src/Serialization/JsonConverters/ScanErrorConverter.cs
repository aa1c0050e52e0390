/*
 * Newtonsoft.Json converter for members typed as an abstract ScanError, choosing the concrete
 * class by name. On read the errorType string is looked up in ScanError.SealedHeirs, and on write
 * the instance's ErrorType is looked up there. A name missing from that table fails either way
 * with JsonSerializationException. Concrete classes go through one static serializer.
 */
using Messages.DataContracts.ScanError.Abstract;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Utilities.Serialization.MessagePack;
using static Messages.DataContracts.ScanError.Abstract.ScanError;
namespace Messages.Serialization.JsonConverters
{
    internal sealed class ScanErrorConverter : JsonConverter
    {
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings { ContractResolver = BaseSpecifiedConcreteClassConverter<ScanError>.GetResolver() });

        public override bool CanConvert(Type objectType) => objectType.IsAbstract && typeof(ScanError).IsAssignableFrom(objectType);
        public override bool CanWrite => true;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jObject = JObject.Load(reader);
            // Case is ignored only for the property name. The value is matched however SealedHeirs
            // compares its keys.
            if (!jObject.TryGetValue("errorType", StringComparison.OrdinalIgnoreCase, out var typeToken))
                throw new JsonSerializationException("Can't find type property \"errorType\"");
            var type = typeToken.ToObject<string>();
            // A null errorType is replaced so the lookup never receives a null key; an unmatched
            // name throws.
            if (!SealedHeirs.TryGetValue(type ?? string.Empty, out var specifiedConcreteType))
                throw new JsonSerializationException($"Can't find converter for \"{type}\" scan error.");
            var result = _serializer.Deserialize(
                jObject.CreateReader(),
                specifiedConcreteType);
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            var typeName = ((ScanError)value).ErrorType;
            if (!SealedHeirs.TryGetValue(typeName, out var specifiedConcreteType))
                throw new JsonSerializationException($"Can't find converter for \"{typeName}\" scan error.");
            _serializer.Serialize(writer, value, specifiedConcreteType);
        }
    }
}
