/*
 * Maps string keys to assistant tip actions, serialized under the name "IssueActions" by both
 * MessagePack and Json.NET.
 */
using MessagePack;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Messages.DataContracts.AssistantTips;

[MessagePackObject]
public sealed class AssistantQuickFixTips
{
    [Key("IssueActions")]
    [JsonProperty("IssueActions")]
    public Dictionary<string, AssistantTipAction> IssueActions { get; init; }
}
