using System;
using MessagePack;
using Messages.Infrascture.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts
{
    /// <summary>
    /// One changed item, with the change itself carried as JSON text in Delta.
    /// </summary>
    [MessagePackObject]
    public sealed class DeltaItem
    {
        [SerializationConstructor]
        public DeltaItem(
            Guid itemId,
            DeltaType itemType,
            string delta,
            DeltaEventType eventType = DeltaEventType.Scan)
        {
            ItemId = itemId;
            ItemType = itemType;
            Delta = delta;
            EventType = eventType;
        }

        /// <summary>
        /// Identifier of delta object, taken from the IObjectData (Database Vulnerability, Application and Go Versions)
        /// ID, Application Name, String Literal values.
        /// </summary>
        [Key(0)]
        public Guid ItemId { get; set; }

        /// <summary>
        /// Delta type
        /// </summary>
        [Key(1)]
        public DeltaType ItemType { get; set; }

        /// <summary>
        /// Serialized (json) delta items
        /// </summary>
        [Key(2)]
        public string Delta { get; set; }

        /// <summary>
        /// Event-type of the delta item (Scan or System)
        /// </summary>
        [Key(3)]
        public DeltaEventType EventType { get; set; }

        /// <summary>
        /// Populates provided object with the props from the Delta.
        /// </summary>
        /// <param name="data">Instance, to be populated with props from the Delta</param>
        public void PopulateData(object data)
        {
            // A null target is ignored. Replace makes nested objects and collections in the target
            // be swapped for deserialized ones instead of merged into; members absent from Delta
            // keep their values.
            if (data != null)
                JsonConvert.PopulateObject(Delta, data,
                    new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }
    }
}
