/*
 * Value-type key pairing an issue id string with an issue type, for hashed lookups. Equality and
 * hashing treat BlackBox as Vulnerability and compare Value ignoring case, so ("X1", BlackBox)
 * equals ("x1", Vulnerability).
 */
using System;
using MessagePack;
using Messages.DataContracts.Enums;
using Utilities.Common.Extensions;

namespace Messages.DataContracts.Description;

[MessagePackObject]
public readonly struct IssueTypeKey : IEquatable<IssueTypeKey>
{
    public IssueTypeKey(string value, IssueType type)
    {
        Value = value;
        Type = type;
    }

    [Key(0)]
    public string Value { get; }

    [Key(1)]
    public IssueType Type { get; }

    public override int GetHashCode()
    {
        var type = Type;

        // OldScan Fingerprints are based on issues
        if (type == IssueType.BlackBox)
            type = IssueType.Vulnerability;

        // Uses the same BlackBox mapping and case-insensitive comparer as Equals, so keys that are
        // equal always produce the same hash.
        return new AI.Common.HashCode(1660509111)
            .Add((byte)type)
            .Add(Value, StringComparer.OrdinalIgnoreCase);
    }

    public bool Equals(IssueTypeKey other)
    {
        var type = other.Type;
        var thisType = Type;

        // OldScan Fingerprints are based on issues
        if (type == IssueType.BlackBox)
            type = IssueType.Vulnerability;
        if (thisType == IssueType.BlackBox)
            thisType = IssueType.Vulnerability;

        return thisType == type &&
               Value.OrdinalIgnoreCaseEquals(other.Value);
    }
}
