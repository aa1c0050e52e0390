/*
 * Record of three flags, each serialized under a string key that matches its property name in both
 * MessagePack and JSON. As a record, it compares by value across all three flags.
 */
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.AssistantTips;

[MessagePackObject]
public sealed record AssistantTipsAvailability
{
    [Key("HasVulnerabilitiesToConfirm")]
    [JsonProperty("HasVulnerabilitiesToConfirm")]
    public bool HasVulnerabilitiesToConfirm { get; set; }

    [Key("HasVulnerabilitiesToDiscard")]
    [JsonProperty("HasVulnerabilitiesToDiscard")]
    public bool HasVulnerabilitiesToDiscard { get; set; }

    [Key("HasSimilarVulnerabilities")]
    [JsonProperty("HasSimilarVulnerabilities")]
    public bool HasSimilarVulnerabilities { get; set; }
}
