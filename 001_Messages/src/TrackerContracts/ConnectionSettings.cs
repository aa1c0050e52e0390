/*
 * Holds the settings for connecting to a tracker, with polymorphic credentials that round-trip
 * through both Json.NET and MessagePack. Credentials is abstract, and the tag in its Type property
 * picks the concrete class. CredentialsConverter reads the JSON "authType" field and
 * CredentialsFormatter reads the MessagePack "type" key. Each then hands the object to a
 * serializer or formatter for BasicCredentials or OAuth1ACredentials. Both serializers call the
 * constructors that take the id or tag, so identity and auth type come from the payload, while
 * setters fill the remaining properties afterwards. AccessToken and RequestToken carry only JSON
 * names.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Messages.DataContracts;
using Messages.Extensions;
using Messages.Serialization;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace Messages.TrackerContracts {

    /// <summary>
    /// MessagePack writes these classes as maps keyed by the string Key names, which here match the
    /// JSON property names.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    [MessagePackObject(keyAsPropertyName: false)]
    public class ConnectionSettings {

		/// <summary>
		/// A new connection gets a fresh random Guid; deserialization goes through the constructor
		/// below instead, so a stored id is kept.
		/// </summary>
		public ConnectionSettings() : this(Guid.NewGuid()) { }

		[JsonConstructor]
		[SerializationConstructor]
		public ConnectionSettings(
			Guid id) {
			Id = id;
		}

		[JsonProperty("id")]
		[Key("id")]
		public Guid Id { get; }

		[JsonProperty("host")]
		[Key("host")]
		public string Host { get; set; }

		[JsonProperty("trackerType")]
		[Key("trackerType")]
		[JsonConverter(typeof(StringEnumConverter))]
		public TrackerType TrackerType { get; set; }

        [JsonProperty("credentials")]
        [Key("credentials")]
        public Credentials Credentials { get; set; }

	}

    [JsonObject(MemberSerialization.OptOut)]
    [MessagePackObject(keyAsPropertyName: false)]
    public sealed class BasicCredentials : Credentials {

        public BasicCredentials() : base(AuthType.Basic) { }

        /// <summary>
        /// Takes the tag from the payload and does not force it to Basic, so Type reflects whatever
        /// the data carried.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public BasicCredentials(
            AuthType type) : base(type) { }

        [JsonProperty("userName")]
        [Key("userName")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        [Key("password")]
        public string Password { get; set; }

    }

    [JsonObject(MemberSerialization.OptOut)]
    [MessagePackObject(keyAsPropertyName: false)]
    [JsonConverter(typeof(CredentialsConverter))]
    [MessagePackFormatter(typeof(CredentialsFormatter))]
    public abstract class Credentials {

        /// <summary>
        /// Heirs pass their tag through here; both the JSON converter and the MessagePack formatter
        /// dispatch on this value rather than on the runtime class.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public Credentials(
            AuthType type) {
            Type = type;
        }

        /// <summary>
        /// Named "authType" in JSON but "type" in MessagePack; the converter and formatter below
        /// each read the matching name.
        /// </summary>
        [JsonProperty("authType")]
        [Key("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AuthType Type { get; }

    }

	[JsonObject(MemberSerialization.OptOut)]
	public class AccessToken {

		[JsonProperty("token")]
		public string Token { get; set; }

		[JsonProperty("secret")]
		public string Secret { get; set; }

	}

	[JsonObject(MemberSerialization.OptOut)]
	[MessagePackObject(keyAsPropertyName: false)]
    public class AuthData {

        [JsonProperty("privateKey")]
        [Key("privateKey")]
        public string PrivateKey { get; set; }

        [JsonProperty("publicKey")]
        [Key("publicKey")]
        public string PublicKey { get; set; }

        [JsonProperty("consumerKey")]
        [Key("consumerKey")]
        public string ConsumerKey { get; set; }

    }

	[JsonObject(MemberSerialization.OptOut)]
	public class RequestToken {

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("grantUrl")]
        public string GrantUrl { get; set; }

	}

	[JsonObject(MemberSerialization.OptOut)]
	[MessagePackObject(keyAsPropertyName: false)]
    public sealed class OAuth1ACredentials : Credentials {

        /// <summary>
        /// Starts with an empty AuthData; the deserialization constructor below does not, so
        /// AuthData stays null when the payload omits it.
        /// </summary>
        public OAuth1ACredentials() : base(AuthType.OAuth1A) {
            AuthData = new AuthData();
        }

		[JsonConstructor]
		[SerializationConstructor]
		public OAuth1ACredentials(
			AuthType type) : base(type) { }

        [JsonProperty("token")]
        [Key("token")]
        public string Token { get; set; }

        [JsonProperty("tokenSecret")]
        [Key("tokenSecret")]
        public string TokenSecret { get; set; }

		[JsonProperty("authData")]
		[Key("authData")]
		public AuthData AuthData { get; set; }
    }

    internal sealed class CredentialsConverter : JsonConverter {

        /// <summary>
        /// Uses its own serializer, built with the resolver from
        /// BaseSpecifiedConcreteClassConverter&lt;Credentials&gt;, instead of the one handed to
        /// ReadJson and WriteJson.
        /// </summary>
        private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings {
            ContractResolver = BaseSpecifiedConcreteClassConverter<Credentials>.GetResolver()
        });

        /// <summary>
        /// Claims only abstract Credentials types, so it acts where the declared type is the base
        /// class.
        /// </summary>
        public override bool CanConvert(Type objectType) 
            => objectType.IsAbstract && typeof(Credentials).IsAssignableFrom(objectType);

        public override bool CanWrite => true;

        public override object ReadJson(
            JsonReader reader, 
            Type objectType, 
            object existingValue, 
            JsonSerializer serializer) {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Buffers the whole object so the tag can be read before a class is chosen, then
            // replays it through jo.CreateReader(); ToObject accepts the tag as an enum name or
            // number.
            var jo = JObject.Load(reader);
            var authType = jo["authType"].ToObject<AuthType>();
            switch (authType) {
                case AuthType.Basic:
                    return _serializer.Deserialize(jo.CreateReader(), typeof(BasicCredentials));
                case AuthType.OAuth1A:
                    return _serializer.Deserialize(jo.CreateReader(), typeof(OAuth1ACredentials));
                default:
                    throw new JsonSerializationException($"Can't find converter for \"{authType}\" credentials.");
            }
		}

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            if (value == null) {
                writer.WriteNull();
                return;
            }
            var credentials = (Credentials) value;
            // Chooses the branch from the Type tag rather than the runtime class; an unknown tag
            // throws.
            switch (credentials.Type) {
                case AuthType.Basic:
                    _serializer.Serialize(writer, value, typeof(BasicCredentials));
                    break;
                case AuthType.OAuth1A:
                    _serializer.Serialize(writer, value, typeof(OAuth1ACredentials));
                    break;
                default:
                    throw new JsonSerializationException($"Can't find converter for \"{credentials.Type}\" credentials.");
            }
        }
	}

	internal sealed class CredentialsFormatter : IMessagePackFormatter<Credentials> {

        /// <summary>
        /// Formatters for each concrete class, fetched once from DynamicObjectResolver. The switch
        /// statements below must cover the same tags, or a listed tag still ends in the exception.
        /// </summary>
        private static readonly IReadOnlyDictionary<AuthType, IMessagePackFormatter> _formatters =
            new Dictionary<AuthType, IMessagePackFormatter> {
                { AuthType.Basic, DynamicObjectResolver.Instance.GetFormatter<BasicCredentials>() },
                { AuthType.OAuth1A, DynamicObjectResolver.Instance.GetFormatter<OAuth1ACredentials>() },
            };

        public Credentials Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options) {
            if (reader.TryReadNil())
                return null;
            // The tag is read as an Int32 through a second reader made by
            // CreatePeekPropertyReader, and the chosen formatter then reads the full object from
            // the original reader.
            var reader2 = reader.CreatePeekPropertyReader("type");
            var authType = (AuthType) reader2.ReadInt32();
            if (_formatters.TryGetValue(authType, out var formatter)) {
                switch (authType) {
                    case AuthType.Basic:
                        return ((IMessagePackFormatter<BasicCredentials>) formatter).Deserialize(ref reader, options);
                    case AuthType.OAuth1A:
                        return ((IMessagePackFormatter<OAuth1ACredentials>) formatter).Deserialize(ref reader, options);
                }
            }
			throw new MessagePackSerializationException($"Can't find formatter for \"{authType}\" credentials.");
		}

        /// <summary>
        /// Dispatches on value.Type and casts to the matching class; a null value is written as
        /// nil, which Deserialize turns back into null.
        /// </summary>
        public void Serialize(ref MessagePackWriter writer, Credentials value, MessagePackSerializerOptions options) {
            if (value == null) {
                writer.WriteNil();
                return;
            }
            if (_formatters.TryGetValue(value.Type, out var formatter)) {
                switch (value.Type) {
                    case AuthType.Basic:
                        ((IMessagePackFormatter<BasicCredentials>)formatter).Serialize(ref writer, (BasicCredentials)value, options);
                        return;
                    case AuthType.OAuth1A:
                        ((IMessagePackFormatter<OAuth1ACredentials>)formatter).Serialize(ref writer, (OAuth1ACredentials)value, options);
                        return;
                }
            }
            throw new MessagePackSerializationException($"Can't find formatter for \"{value.Type}\" credentials.");
        }
	}

}
