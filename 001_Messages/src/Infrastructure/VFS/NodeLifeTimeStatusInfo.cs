/*
 * Immutable MessagePack record of a node path and its lifetime status. It is built either from the
 * two values or from a Node, copying that node's path and status.
 */
using Messages.DataContracts.VFS.Enums;
using Messages.DataContracts.VFS.Infrastructure;
namespace Messages.Infrastructure.VFS;
[MessagePack.MessagePackObject]
public sealed class NodeLifeTimeStatusInfo
{
    [MessagePack.SerializationConstructor]
    public NodeLifeTimeStatusInfo(string nodePath, LifeTimeStatus status)
    {
        NodePath = nodePath;
        Status = status;
    }

    public NodeLifeTimeStatusInfo(Node node) : this(node.NodePath, node.LifeTimeStatus) { }

    [MessagePack.Key(0)]
    public string NodePath { get; }

    [MessagePack.Key(1)]
    public LifeTimeStatus Status { get; }
}
