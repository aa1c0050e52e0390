/*
 * WriteJson writes the kind name first, then switches on the concrete node class to write its
 * members, sending arguments back through the serializer. ReadJson loads the whole object,
 * dispatches on the kind to the matching constructor and rebuilds arguments recursively through
 * ReadArgument. Text members go through WriteText and ReadText, so both directions take the
 * null-byte path.
 */
using System;
using Messages.DataContracts.Issue.Rvp.Expressions;
using Messages.Serialization.JsonConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Messages.DataContracts.Issue.Rvp
{
    /// <summary>
    /// Writes an expression node as an object whose "kind" names its RvpExpressionType, followed
    /// by the node's own members under their MessagePack keys; arguments are written as nested
    /// nodes. Reading builds the node back from "kind". Texts go through EscapeNullByteConverter.
    /// </summary>
    public sealed class RvpExpressionJsonConverter : JsonConverter
    {
        /// <summary>
        /// This is the discriminator ReadJson needs before it can pick a constructor, and both
        /// directions use this one name.
        /// </summary>
        private const string KindProperty = "kind";

        /// <summary>
        /// There is one shared instance, and WriteText calls it directly rather than going through
        /// the serializer's converter list.
        /// </summary>
        private static readonly EscapeNullByteConverter _escapeNullByte = new EscapeNullByteConverter();

        /// <summary>
        /// True for the interface itself and for every node class that implements it.
        /// </summary>
        public override bool CanConvert(Type objectType) => typeof(IRvpExpression).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null node becomes JSON null, and ReadJson returns null for that token, so absent
            // arguments round-trip.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName(KindProperty);
            // GetKind throws for a class it doesn't list, so the switch below needs no default
            // arm. The enum name written here, such as IntLiteral, is what ReadJson turns back
            // into the kind.
            writer.WriteValue(GetKind(value).ToString());

            // An IntLiteral 1 becomes {"kind":"IntLiteral","value":1}. A BinaryOperation over two
            // such nodes writes "operation", then "argument1" and "argument2", each as a whole
            // nested object of the same shape.
            switch (value)
            {
                case Unknown unknown:
                    WriteText(writer, "text", unknown.Text, serializer);
                    Write(writer, "type", unknown.Type, serializer);
                    break;
                // NullLiteral carries no data, so only the kind is written.
                case NullLiteral:
                    break;
                case StringLiteral stringLiteral:
                    WriteText(writer, "value", stringLiteral.Value, serializer);
                    break;
                case BoolLiteral boolLiteral:
                    Write(writer, "value", boolLiteral.Value, serializer);
                    break;
                case IntLiteral intLiteral:
                    Write(writer, "value", intLiteral.Value, serializer);
                    break;
                case FloatingPointLiteral floatingPointLiteral:
                    Write(writer, "value", floatingPointLiteral.Value, serializer);
                    break;
                case NullaryOperation nullary:
                    Write(writer, "operation", nullary.Operation, serializer);
                    break;
                case UnaryOperation unary:
                    Write(writer, "operation", unary.Operation, serializer);
                    Write(writer, "argument", unary.Argument, serializer);
                    break;
                case BinaryOperation binary:
                    Write(writer, "operation", binary.Operation, serializer);
                    Write(writer, "argument1", binary.Argument1, serializer);
                    Write(writer, "argument2", binary.Argument2, serializer);
                    break;
                case TernaryOperation ternary:
                    Write(writer, "operation", ternary.Operation, serializer);
                    Write(writer, "argument1", ternary.Argument1, serializer);
                    Write(writer, "argument2", ternary.Argument2, serializer);
                    Write(writer, "argument3", ternary.Argument3, serializer);
                    break;
            }

            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            // The whole object is loaded before anything is read, so the kind may come after the
            // other properties.
            var jObject = JObject.Load(reader);
            if (!jObject.TryGetValue(KindProperty, out var kindToken))
                throw new JsonSerializationException($"Can't find type property \"{KindProperty}\"");

            var kind = kindToken.ToObject<RvpExpressionType>();
            // Operation enums are read with the serializer passed in, so their format matches what
            // Write produced with it. Literal values are read straight from the token. A kind with
            // no arm here throws.
            return kind switch
            {
                RvpExpressionType.Unknown => new Unknown(ReadText(jObject["text"]), jObject["type"].ToObject<ExpressionType>(serializer)),
                RvpExpressionType.NullLiteral => new NullLiteral(),
                RvpExpressionType.BoolLiteral => new BoolLiteral(jObject["value"].Value<bool>()),
                RvpExpressionType.IntLiteral => new IntLiteral(jObject["value"].Value<int>()),
                RvpExpressionType.FloatingPointLiteral => new FloatingPointLiteral(jObject["value"].Value<double>()),
                RvpExpressionType.StringLiteral => new StringLiteral(ReadText(jObject["value"])),
                RvpExpressionType.NullaryOperation => new NullaryOperation(jObject["operation"].ToObject<NullaryOperationType>(serializer)),
                RvpExpressionType.UnaryOperation => new UnaryOperation(
                    jObject["operation"].ToObject<UnaryOperationType>(serializer),
                    ReadArgument(jObject["argument"], serializer)),
                RvpExpressionType.BinaryOperation => new BinaryOperation(
                    jObject["operation"].ToObject<BinaryOperationType>(serializer),
                    ReadArgument(jObject["argument1"], serializer),
                    ReadArgument(jObject["argument2"], serializer)),
                RvpExpressionType.TernaryOperation => new TernaryOperation(
                    jObject["operation"].ToObject<TernaryOperationType>(serializer),
                    ReadArgument(jObject["argument1"], serializer),
                    ReadArgument(jObject["argument2"], serializer),
                    ReadArgument(jObject["argument3"], serializer)),
                _ => throw new JsonSerializationException($"Can't find converter for \"{kind}\" expression.")
            };
        }

        /// <summary>
        /// This must list the same classes as the Union attributes on IRvpExpression. A new node
        /// class added there but not here fails on write.
        /// </summary>
        private static RvpExpressionType GetKind(object value) => value switch
        {
            Unknown => RvpExpressionType.Unknown,
            NullLiteral => RvpExpressionType.NullLiteral,
            BoolLiteral => RvpExpressionType.BoolLiteral,
            IntLiteral => RvpExpressionType.IntLiteral,
            FloatingPointLiteral => RvpExpressionType.FloatingPointLiteral,
            StringLiteral => RvpExpressionType.StringLiteral,
            NullaryOperation => RvpExpressionType.NullaryOperation,
            UnaryOperation => RvpExpressionType.UnaryOperation,
            BinaryOperation => RvpExpressionType.BinaryOperation,
            TernaryOperation => RvpExpressionType.TernaryOperation,
            _ => throw new JsonSerializationException($"Can't find converter for \"{value.GetType().Name}\" expression.")
        };

        /// <summary>
        /// The value goes through the serializer, so enums follow its settings and a null argument
        /// is written as JSON null.
        /// </summary>
        private static void Write(JsonWriter writer, string name, object value, JsonSerializer serializer)
        {
            writer.WritePropertyName(name);
            serializer.Serialize(writer, value);
        }

        /// <summary>
        /// Only the property name is written here. The text itself is handed to the null-byte
        /// converter.
        /// </summary>
        private static void WriteText(JsonWriter writer, string name, string text, JsonSerializer serializer)
        {
            writer.WritePropertyName(name);
            _escapeNullByte.WriteJson(writer, text, serializer);
        }

        /// <summary>
        /// This undoes WriteText by turning each ReplaceByte back into NullByte. A missing token or
        /// a null string yields null.
        /// </summary>
        private static string ReadText(JToken token)
        {
            return token?.Value<string>()?.Replace(EscapeNullByteConverter.ReplaceByte, EscapeNullByteConverter.NullByte);
        }

        /// <summary>
        /// A missing or null token gives a null argument. Any other token is deserialized as
        /// IRvpExpression, and the converter attribute on that interface brings it back into
        /// ReadJson.
        /// </summary>
        private static IRvpExpression ReadArgument(JToken token, JsonSerializer serializer)
        {
            return token == null || token.Type == JTokenType.Null ? null : token.ToObject<IRvpExpression>(serializer);
        }
    }
}
