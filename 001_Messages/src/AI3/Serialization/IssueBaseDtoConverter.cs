namespace Messages.AI3.Serialization
{
    using System;
    using Messages.AI3;
    using Messages.AI3.Issue;
    using Messages.DataContracts.Enums;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Utilities.Serialization.MessagePack;

    /// <summary>
    /// Issue DTO converter.
    /// </summary>
    internal sealed class IssueBaseDtoConverter : JsonConverter
    {
        /// <summary>
        /// Concrete issues are handled by this private serializer rather than the calling one, so
        /// the caller's settings do not apply to them. Its resolver limits the output to the
        /// abstract issue properties.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(settings: new JsonSerializerSettings
        {
            // Use this contract resolver to serialize/deserialize only abstract issue properties.
            ContractResolver = BaseSpecifiedConcreteClassConverter<IssueBaseDto>.GetResolver()
        });

        /// <summary>
        /// Returns a value indicating whether this instance can be converted 
        /// to the specified type.
        /// </summary>
        /// <param name="objectType">
        /// The type you want to convert to.
        /// </param>
        /// <returns>
        /// True if this instance supports the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvert(Type objectType)
        {
            // Only abstract issue types are claimed. Concrete DTOs therefore bypass this
            // converter, and the nested Deserialize and Serialize calls do not come back into it.
            return objectType.IsAbstract && typeof(IssueBaseDto).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="JsonConverter"/> can write JSON.
        /// </summary>
        /// <value>
        /// <c>True</c> if this <see cref="JsonConverter"/> can write JSON; otherwise, <c>false</c>.
        /// </value>
        public override bool CanWrite => true;

        /// <summary>
        /// Reads the JSON representation of the object.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="JsonReader"/> to read from.
        /// </param>
        /// <param name="objectType">
        /// Type of the object.
        /// </param>
        /// <param name="existingValue">
        /// The existing value of object being read.
        /// </param>
        /// <param name="serializer">
        /// The calling serializer.
        /// </param>
        /// <returns>
        /// The object value.
        /// </returns>
        /// <exception cref="JsonSerializationException"> React on unsupported issue type. </exception>
        public override object ReadJson(JsonReader reader, Type objectType, 
            object existingValue, JsonSerializer serializer)
        {
            // A JSON null becomes a null issue and is not treated as an unknown type.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // Load issue json object.
            JObject jsonObject = JObject.Load(reader);

            // Read issue class property value that specifies issue class.
            IssueType issueType = jsonObject["Class"].ToObject<IssueType>();

            // The "Class" property is the discriminator. Its IssueType value selects the concrete
            // DTO, and any value not listed here throws.
            switch (issueType)
            {
                case IssueType.Weakness:
                    return _serializer.Deserialize( 
                        jsonObject.CreateReader(),
                        typeof(IssueWeaknessDto));
                case IssueType.Vulnerability:
                    return DeserializeVulnerability(jsonObject);
                case IssueType.Configuration:
                    return _serializer.Deserialize(
                        jsonObject.CreateReader(), 
                        typeof(IssueConfigurationDto));
                case IssueType.Fingerprint:
                    return _serializer.Deserialize(
                        jsonObject.CreateReader(),
                        typeof(IssueFingerprintDto));
                case IssueType.BlackBox:
                    return _serializer.Deserialize(
                        jsonObject.CreateReader(),
                        typeof(IssueBlackBoxDto));
                case IssueType.Pygrep:
                    return _serializer.Deserialize(
                        jsonObject.CreateReader(),
                        typeof(IssuePygrepDto));
                case IssueType.Sca:
                    return _serializer.Deserialize(
                        jsonObject.CreateReader(),
                        typeof(IssueScaDto));
                case IssueType.FingerprintSca:
                    return _serializer.Deserialize(
                        jsonObject.CreateReader(),
                        typeof(IssueFingerprintScaDto));
                case IssueType.Slither:
                    return _serializer.Deserialize(
                        jsonObject.CreateReader(),
                        typeof(IssueSlitherDto));
                default:
                    throw new JsonSerializationException($"Can't find converter for \"{issueType}\" scan issue.");
            }
        }

        /// <summary>
        /// Vulnerabilities come in two JSON layouts. If the Exploit object has a "Type" token, the
        /// old layout is read; if it has none, the current one is used.
        /// </summary>
        private static object DeserializeVulnerability(JObject jsonObject)
        {
            return _serializer.Deserialize(
                jsonObject.CreateReader(),
                    jsonObject["Exploit"].SelectToken("Type") == null ? typeof(IssueVulnerabilityDto)
                        : typeof(OldIssueVulnerabilityDto));
        }

        /// <summary>
        /// Writes the JSON representation of the object.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="JsonWriter"/> to write to.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="serializer">
        /// The calling serializer.
        /// </param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // Writing dispatches on the IssueType property, not on the runtime type. The value
            // must be an IssueBaseDto, otherwise this cast throws.
            IssueBaseDto issueDto = (IssueBaseDto)value;

            switch (issueDto.IssueType)
            {
                case IssueType.Weakness:
                    _serializer.Serialize(writer, value, typeof(IssueWeaknessDto));
                    break;
                case IssueType.Vulnerability:
                    _serializer.Serialize(writer, value, typeof(IssueVulnerabilityDto));
                    break;
                case IssueType.Configuration:
                    _serializer.Serialize(writer, value, typeof(IssueConfigurationDto));
                    break;
                case IssueType.Fingerprint:
                    _serializer.Serialize(writer, value, typeof(IssueFingerprintDto));
                    break;
                case IssueType.BlackBox:
                    _serializer.Serialize(writer, value, typeof(IssueBlackBoxDto));
                    break;
                case IssueType.Pygrep:
                    _serializer.Serialize(writer, value, typeof(IssuePygrepDto));
                    break;
                case IssueType.Sca:
                    _serializer.Serialize(writer, value, typeof(IssueScaDto));
                    break;
                case IssueType.FingerprintSca:
                    _serializer.Serialize(writer, value, typeof(IssueFingerprintScaDto));
                    break;
                case IssueType.Slither:
                    _serializer.Serialize(writer, value, typeof(IssueSlitherDto));
                    break;
                default:
                    throw new JsonSerializationException($"Can't find converter for \"{issueDto.IssueType}\" scan issue.");
            }
        }
    }
}
