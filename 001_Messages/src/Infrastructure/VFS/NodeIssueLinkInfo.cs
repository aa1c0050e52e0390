/*
 * Immutable MessagePack record tying a node path and scan application type to one issue's id, type
 * name and level. Keys 0 to 4 fix each property's position in the serialized form, so renumbering
 * them breaks reading data that was written before the change.
 */
using AI.Domain.Issue;
using Messages.DataContracts.Enums;
using System;
namespace Messages.Infrastructure.VFS;
[MessagePack.MessagePackObject]
public sealed class NodeIssueLinkInfo
{
    [MessagePack.SerializationConstructor]
    public NodeIssueLinkInfo(string nodePath, ScanAppType scanAppType, Guid issueId, string issueType, IssueLevel issueLevel)
    {
        NodePath = nodePath;
        ScanAppType = scanAppType;
        IssueId = issueId;
        IssueType = issueType;
        IssueLevel = issueLevel;
    }

    [MessagePack.Key(0)]
    public string NodePath { get; }

    [MessagePack.Key(1)]
    public ScanAppType ScanAppType { get; }

    [MessagePack.Key(2)]
    public Guid IssueId { get; }

    [MessagePack.Key(3)]
    public string IssueType { get; }

    [MessagePack.Key(4)]
    public IssueLevel IssueLevel { get; }
}
