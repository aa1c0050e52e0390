/*
 * Immutable MessagePack record reporting the status of one node path for one scan application
 * type, with path, application type and status at keys 0, 1 and 2.
 */
using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS.Enums;
namespace Messages.Infrastructure.VFS;
[MessagePack.MessagePackObject]
public sealed class NodeProgress
{
    [MessagePack.SerializationConstructor]
    public NodeProgress(string nodePath, ScanAppType scanAppType, NodeStatus nodeStatus)
    {
        NodePath = nodePath;
        ScanAppType = scanAppType;
        NodeStatus = nodeStatus;
    }

    [MessagePack.Key(0)]
    public string NodePath { get; }

    [MessagePack.Key(1)]
    public ScanAppType ScanAppType { get; }

    [MessagePack.Key(2)]
    public NodeStatus NodeStatus { get; }
}
