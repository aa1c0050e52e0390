/*
 * Wraps an issue hash with a mutable status. Value equality compares both fields, while hashing
 * uses only the hash string, so the type can be used as a set or dictionary key.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.AssistantTips;

/// <summary>
/// Helper class that wraps a Issue hash to serialize it correctly using json.net
/// </summary>
public class AssistantTipIssue : IEquatable<AssistantTipIssue>
{
    public string IssueHash { get; }

    [JsonConverter(typeof(StringEnumConverter))]
    public AssistantTipIssueStatus Status { get; set; }

    public AssistantTipIssue(string issueHash)
    {
        IssueHash = issueHash;
    }

    /// <summary>
    /// Two different instances are equal only when both IssueHash and Status match, using ordinal
    /// string comparison for the hash.
    /// </summary>
    public bool Equals(AssistantTipIssue other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return IssueHash == other.IssueHash
               && Status == other.Status;
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        // The exact runtime types must match, so an instance of a derived class never equals a
        // base instance.
        if (obj.GetType() != GetType())
        {

            return false;
        }
        return Equals((AssistantTipIssue)obj);
    }

    /// <summary>
    /// Status is left out of the hash. Issues with the same hash but different statuses collide but
    /// stay unequal, which is consistent with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return IssueHash.GetHashCode();
    }
}
