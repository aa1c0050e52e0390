/*
 * Lets polymorphic TicketLink values travel through Json.NET and MessagePack. The trackerType
 * field is read, and the object is handed to the serializer for the matching concrete class: Jira,
 * Tfs or Youtrack. The JSON converter buffers the whole object before choosing, while the
 * MessagePack formatter peeks at the field and then reads the object with a cached concrete
 * formatter. Null round-trips as a null or nil token, and an unknown tracker type throws a
 * serialization exception in both directions.
 */
using System;

using MessagePack.Formatters;
using MessagePack.Resolvers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Messages.Extensions;
using Messages.Serialization;

namespace Messages.DataContracts
{
   /// <summary>
   /// Converts a <see cref="TicketLink"/> to and from JSON.
   /// </summary>
   internal sealed class TicketLinkConverter : JsonConverter
   {
      /// <summary>
      /// A separate serializer with its own contract resolver. The concrete classes go through it
      /// instead of the serializer passed to ReadJson and WriteJson.
      /// </summary>
      private static readonly JsonSerializer _serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings
      {
         ContractResolver = BaseSpecifiedConcreteClassConverter<TicketLink>.GetResolver()
      });

      /// <summary>
      /// Only abstract types assignable to TicketLink are claimed. A property declared as a
      /// concrete class such as JiraTicketLink is therefore handled by normal serialization and
      /// never reaches this converter.
      /// </summary>
      public override bool CanConvert(Type objectType)
      {
         return objectType.IsAbstract && typeof(TicketLink).IsAssignableFrom(objectType);
      }

      public override bool CanWrite => true;

      /// <summary>
      /// Reads the JSON representation of the object.
      /// </summary>
      /// <param name="reader">The <see cref="JsonReader"/> to read from.</param>
      /// <param name="objectType">Type of the object.</param>
      /// <param name="existingValue">The existing value of object being read.</param>
      /// <param name="serializer">The calling serializer.</param>
      /// <returns>The object value.</returns>
      public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
      {
         if (reader.TokenType == JsonToken.Null)
            return null;

         // The whole object is buffered, so trackerType can be found wherever it sits among the
         // properties. The object is then read a second time from that buffer into the concrete
         // type.
         var jObject = JObject.Load(reader);
         var type = jObject["trackerType"].ToObject<TrackerType>();

         // Example: an object whose trackerType is Tfs comes back as a TfsTicketLink, returned to
         // the caller as object.
         return type switch
         {
            TrackerType.Jira     => _serializer.Deserialize(jObject.CreateReader(), typeof(JiraTicketLink)),
            TrackerType.Tfs      => _serializer.Deserialize(jObject.CreateReader(), typeof(TfsTicketLink)),
            TrackerType.Youtrack => _serializer.Deserialize(jObject.CreateReader(), typeof(YoutrackTicketLink)),
            _ => throw new JsonSerializationException($"Can't find converter for \"{type}\" ticket link.")
         };
      }

      /// <summary>
      /// Writes the JSON representation of the object.
      /// </summary>
      /// <param name="writer">The <see cref="JsonWriter"/> to write to.</param>
      /// <param name="value">The value.</param>
      /// <param name="serializer">The calling serializer.</param>
      public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
      {
         if (value == null)
         {
            writer.WriteNull();
            return;
         }

         // Throws InvalidCastException when the value is not a TicketLink. The TrackerType
         // property, not a type test, decides which branch writes it.
         var ticketLink = (TicketLink) value;

         switch (ticketLink.TrackerType)
         {
            case TrackerType.Jira:
               _serializer.Serialize(writer, value, typeof(JiraTicketLink));
               break;

            case TrackerType.Tfs:
               _serializer.Serialize(writer, value, typeof(TfsTicketLink));
               break;

            case TrackerType.Youtrack:
               _serializer.Serialize(writer, value, typeof(YoutrackTicketLink));
               break;

            default:
               throw new JsonSerializationException($"Can't find converter for \"{ticketLink.TrackerType}\" ticket link.");
         }
      }
   }


   internal sealed class TicketLinkFormatter : IMessagePackFormatter<TicketLink>
   {
      /// <summary>
      /// Built once from MessagePack's dynamic object resolver and stored under the non-generic
      /// interface, so each branch below casts back to the typed formatter for its tracker type.
      /// </summary>
      private static readonly System.Collections.Generic.IReadOnlyDictionary<TrackerType, IMessagePackFormatter> _formatters =
         new System.Collections.Generic.Dictionary<TrackerType, IMessagePackFormatter>
         {
            {TrackerType.Jira, DynamicObjectResolver.Instance.GetFormatter<JiraTicketLink>()},
            {TrackerType.Tfs, DynamicObjectResolver.Instance.GetFormatter<TfsTicketLink>()},
            {TrackerType.Youtrack, DynamicObjectResolver.Instance.GetFormatter<YoutrackTicketLink>()},
         };

      public TicketLink Deserialize(ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
      {
         // A nil token is consumed and yields null, mirroring Serialize, which writes nil for a
         // null value.
         if (reader.TryReadNil())
         {
            return null;
         } 
         
         // The tracker type is read as an integer through a peek reader created from reader. Then
         // reader itself goes to the concrete formatter, which reads the whole object.
         var trackerType = (TrackerType)reader.CreatePeekPropertyReader("trackerType").ReadInt32();

         // The dictionary and the switch must list the same tracker types; a type listed in only
         // one of them ends at the exception below.
         if (_formatters.TryGetValue(trackerType, out var formatter))
         {
            switch (trackerType)
            {
               case TrackerType.Jira: return ((IMessagePackFormatter<JiraTicketLink>) formatter).Deserialize(ref reader, options);
               case TrackerType.Tfs: return ((IMessagePackFormatter<TfsTicketLink>) formatter).Deserialize(ref reader, options);
               case TrackerType.Youtrack: return ((IMessagePackFormatter<YoutrackTicketLink>) formatter).Deserialize(ref reader, options);
            }
         }

         throw new MessagePack.MessagePackSerializationException($"Can't find formatter for \"{trackerType}\" ticket link.");
      }

      public void Serialize(ref MessagePack.MessagePackWriter writer, TicketLink value, MessagePack.MessagePackSerializerOptions options)
      {
         if (value == null)
         {
            writer.WriteNil();
            return;
         }

         // The value is cast to the class its TrackerType names, so a TicketLink whose TrackerType
         // disagrees with its runtime class throws InvalidCastException.
         if (_formatters.TryGetValue(value.TrackerType, out var formatter))
         {
            switch (value.TrackerType)
            {
               case TrackerType.Jira: ((IMessagePackFormatter<JiraTicketLink>) formatter).Serialize(ref writer, (JiraTicketLink) value, options); return;
               case TrackerType.Tfs: ((IMessagePackFormatter<TfsTicketLink>) formatter).Serialize(ref writer, (TfsTicketLink) value, options); return;
               case TrackerType.Youtrack: ((IMessagePackFormatter<YoutrackTicketLink>) formatter).Serialize(ref writer, (YoutrackTicketLink) value, options); return;
            }
         }

         throw new MessagePack.MessagePackSerializationException($"Can't find formatter for \"{value.TrackerType}\" ticket link.");
      }
   }
}
