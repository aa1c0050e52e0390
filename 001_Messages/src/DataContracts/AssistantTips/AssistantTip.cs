using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.AssistantTips;

/// <summary>
/// <see cref="AssistantTip"/> represents any kind of information that our infrastructure
/// sends back to the Assistant that's useful for it to use when displaying any type of
/// information to the HeadsUpDisplay.
/// </summary>
public sealed class AssistantTip
{
    /// <summary>
    /// Not exposed as settable, so the list is only mutated through TryAddIssue or the Issues
    /// collection.
    /// </summary>
    private readonly List<AssistantTipIssue> _issues;

    /// <summary>
    /// A fresh Guid per instance unless the Guid constructor overrides it; Id takes no part in
    /// Equals or GetHashCode.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();

    /// <summary>
    /// Gets the type of the issue that will help Assistant decide what content to display.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public AssistantTipType Type { get; }

    /// <summary>
    /// State of the given AssistantTip that can be controlled by user.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public AssistantTipState State { get; set; }
    /// <summary>
    /// True for Solved or Ignored; every other state counts as still open.
    /// </summary>
    public bool IsSolvedOrIgnored => State == AssistantTipState.Solved || State == AssistantTipState.Ignored;

    /// <summary>
    /// Gets the suggested action for the given type of AssistantTip,
    /// e.g. for <see cref="AssistantTipType.Exploit"/> the action is to approve the tip.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public AssistantTipAction Action => GetActionByType(Type);

    /// <summary>
    /// Gets the list of issues that a given AssistantTip points to.
    /// </summary>
    public ICollection<AssistantTipIssue> Issues => _issues;

    public string Metadata { get; }

    public int UniqueIssuesCount { get; set; }

    /// <summary>
    /// Duplicate hashes are dropped before wrapping, so ["a","a","b"] yields two issues, and
    /// Metadata becomes an empty string.
    /// </summary>
    public AssistantTip(AssistantTipType type, IEnumerable<string> issueHashes) :
        this(type, string.Empty, issueHashes.Distinct().Select(hash => new AssistantTipIssue(hash)))
    {
    }

    public AssistantTip(AssistantTipType type, string metadata, IEnumerable<string> issueHashes) :
        this(type, metadata, issueHashes.Distinct().Select(hash => new AssistantTipIssue(hash)))
    {
    }

    /// <summary>
    /// The base constructor runs first, so the generated Guid is replaced by the given id.
    /// </summary>
    public AssistantTip(Guid id, AssistantTipType type, string metadata, IEnumerable<AssistantTipIssue> issues) : this(type, metadata, issues)
    {
        Id = id;
    }

    /// <summary>
    /// Issues are copied into a new list as given, with no duplicate removal on this path.
    /// </summary>
    public AssistantTip(AssistantTipType type, string metadata, IEnumerable<AssistantTipIssue> issues)
    {
        Type = type;
        Metadata = metadata;
        _issues = issues.ToList();
    }

    /// <summary>
    /// Returns false and leaves the list unchanged when an issue with the same hash is already
    /// present, whatever its status.
    /// </summary>
    public bool TryAddIssue(string issueHash)
    {
        if (_issues.Any(issue => issue.IssueHash == issueHash))
        {
            return false;
        }

        _issues.Add(new AssistantTipIssue(issueHash));
        return true;
    }

    /// <summary>
    /// Hashes only Type and Metadata, never Issues, so tips differing only in issues collide but
    /// stay consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        var result = new AI.Common.HashCode(917330245);
        result = result.Add((byte)Type);
        return (int)result.AddText(Metadata, null);
    }

    public override bool Equals(object obj)
    {
        if (obj is not AssistantTip tip)
        {
            return false;
        }

        // Issue order and each issue's Status matter here, so the same hashes in a different order
        // are unequal.
        return Type == tip.Type && Metadata == tip.Metadata && Issues.SequenceEqual(tip.Issues);
    }

    private AssistantTipAction GetActionByType(AssistantTipType type)
    {
#pragma warning disable IDE0010 // Add missing cases
#pragma warning disable IDE0066 // Convert to a 'switch' statement
        // Any tip type outside these three throws, including when Action is read during JSON
        // serialization.
        return type switch
        {
            AssistantTipType.Exploit => AssistantTipAction.Approve,
            AssistantTipType.Predicate => AssistantTipAction.Discard,
            AssistantTipType.SimilarIssues => AssistantTipAction.Both,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, "The suggested action is not defined for this type of tip."),
        };
#pragma warning restore IDE0066 // Convert to a 'switch' statement
#pragma warning restore IDE0010 // Add missing cases
    }
}
