using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.AssistantTips;

/// <summary>
/// The string key is written into the MessagePack payload, so renaming it breaks compatibility with
/// clients reading older messages.
/// </summary>
[MessagePackObject]
public sealed record AssistantStatistics
{
    /// <summary>
    /// Represents if the Assistant has been launched.
    /// </summary>
    [Key("HasBeenLaunched")]
    [JsonProperty("HasBeenLaunched")]
    public bool HasBeenLaunched { get; set; }
}
