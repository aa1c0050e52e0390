/*
 * Command and result shapes for fetching a tip. The command names a project, a session, a mode
 * written as text in JSON, and an issue hash.
 */
using System;
using Messages.AI3;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.AssistantTips.Get;

public record GetNextTipCommand(
    Guid ProjectId,
    Guid AssistantSessionId,
    [JsonConverter(typeof(StringEnumConverter))] AssistantMode AssistantMode,
    string WithIssueHash);

public record GetNextTipDto
{
    public AssistantTip AssistantTip { get; init; }

    public int RemainingQuantity { get; init; }

    /// <summary>
    /// Returns a fresh instance with a null tip and a remaining quantity of zero.
    /// </summary>
    public static GetNextTipDto Empty() => new();
}
