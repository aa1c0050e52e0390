/*
 * Carries one delta over MessagePack: the item id and type, the JSON delta text, and the event
 * kind, which defaults to Scan. PopulateData writes that JSON onto a given object and replaces
 * nested objects instead of merging into them. It does nothing for a null target.
 */
using System;
using MessagePack;
using Messages.Infrastructure.Enums;
using Newtonsoft.Json;

namespace Messages.DataContracts.Common;

[MessagePackObject]
public sealed class DeltaItem
{
    [SerializationConstructor]
    public DeltaItem(Guid itemId, DeltaType itemType, string delta, DeltaEventType eventType = DeltaEventType.Scan)
    {
        ItemId = itemId;
        ItemType = itemType;
        Delta = delta;
        EventType = eventType;
    }

    [Key(0)]
    public Guid ItemId { get; set; }

    [Key(1)]
    public DeltaType ItemType { get; set; }

    [Key(2)]
    public string Delta { get; set; }

    [Key(3)]
    public DeltaEventType EventType { get; set; }

    public void PopulateData(object data)
    {
        if (data is not null)
            JsonConvert.PopulateObject(Delta, data,
                new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }
}
