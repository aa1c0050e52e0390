/*
 * Assistant notification classes that are serialized with string keys matching their property
 * names in both MessagePack and JSON. In each class, NotificationType is written as text in JSON
 * so a reader can tell what the payload holds.
 */
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Messages.DataContracts.AssistantTips.Notifications;

[MessagePackObject]
public class TipsWereFound : IAssistantNotification
{
    /// <summary>
    /// This class has no initializer here, unlike the other three, so NotificationType holds the
    /// enum's default value unless the sender sets it.
    /// </summary>
    [Key("NotificationType")]
    [JsonProperty("NotificationType"), JsonConverter(typeof(StringEnumConverter))]
    public AssistantNotificationType NotificationType { get; set; }

    [Key("IssuesCount")]
    [JsonProperty("IssuesCount")]
    public int IssuesCount { get; set; }
}

/// <summary>
/// The notification that is sent to client when we notify it about available Quick Fixes Tips.
/// </summary>
[MessagePackObject]
public class AssistantQuickFixTipsUpdated : IAssistantNotification
{
    /// <summary>
    /// Defaults to QuickFixTipsUpdated, so a new instance is already labelled correctly without
    /// extra setup.
    /// </summary>
    [Key("NotificationType")]
    [JsonProperty("NotificationType"), JsonConverter(typeof(StringEnumConverter))]
    public AssistantNotificationType NotificationType { get; set; } = AssistantNotificationType.QuickFixTipsUpdated;

    /// <summary>
    /// Starts as an empty instance, so readers find an object rather than null unless it is set to
    /// null.
    /// </summary>
    [Key("QuickFixTips")]
    [JsonProperty("QuickFixTips")]
    public AssistantQuickFixTips QuickFixTips { get; set; } = new();
}

[MessagePackObject]
public class AssistantTipsAvailabilityUpdated : IAssistantNotification
{
    /// <summary>
    /// Defaults to TipsAvailabilityChanged, and Availability starts as a new record with all three
    /// flags false.
    /// </summary>
    [Key("NotificationType")]
    [JsonProperty("NotificationType"), JsonConverter(typeof(StringEnumConverter))]
    public AssistantNotificationType NotificationType { get; set; } = AssistantNotificationType.TipsAvailabilityChanged;

    [Key("Availability")]
    [JsonProperty("Availability")]
    public AssistantTipsAvailability Availability { get; set; } = new();
}

[MessagePackObject]
public class SimilarIssuesFound : IAssistantNotification
{
    [Key("NotificationType")]
    [JsonProperty("NotificationType"), JsonConverter(typeof(StringEnumConverter))]
    public AssistantNotificationType NotificationType { get; set; } = AssistantNotificationType.SimilarIssuesFound;

    /// <summary>
    /// Holds the issue hash that the similar issues relate to, and IssuesCount gives how many there
    /// are.
    /// </summary>
    [Key("ActorIssueHash")]
    [JsonProperty("ActorIssueHash")]
    public string ActorIssueHash { get; set; }

    [Key("IssuesCount")]
    [JsonProperty("IssuesCount")]
    public int IssuesCount { get; set; }
}
