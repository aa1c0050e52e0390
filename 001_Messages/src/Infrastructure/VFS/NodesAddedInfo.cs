/*
 * Immutable MessagePack record of nodes added under a node path, together with the kind of
 * addition. Nodes keeps the given sequence, so a lazy sequence is evaluated only when it is read
 * or serialized.
 */
using Messages.DataContracts.VFS.Enums;
using System.Collections.Generic;
namespace Messages.Infrastructure.VFS;
[MessagePack.MessagePackObject]
public sealed class NodesAddedInfo<TNode>
{
    [MessagePack.SerializationConstructor]
    public NodesAddedInfo(string nodePath, NodeAddType addType, IEnumerable<TNode> nodes)
    {
        NodePath = nodePath;
        AddType = addType;
        Nodes = nodes;
    }

    [MessagePack.Key(0)]
    public string NodePath { get; }

    [MessagePack.Key(1)]
    public NodeAddType AddType { get; }

    [MessagePack.Key(2)]
    public IEnumerable<TNode> Nodes { get; }
}
