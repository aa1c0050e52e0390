/*
 * Immutable MessagePack message for an expanded node. It carries the node path, its new node type
 * and the NodeDto entries added beneath it.
 */
using System.Collections.Generic;
using MessagePack;
using Messages.DataContracts.VFS.Enums;

namespace Messages.AI3;

[MessagePackObject]
public sealed class NodeExpandedInfoDto
{
    [SerializationConstructor]
    public NodeExpandedInfoDto(string nodePath, NodeType newNodeType, IEnumerable<NodeDto> nodesAdded)
    {
        NodePath = nodePath;
        NewNodeType = newNodeType;
        NodesAdded = nodesAdded;
    }

    [Key(0)]
    public string NodePath { get; }

    [Key(1)]
    public NodeType NewNodeType { get; }

    /// <summary>
    /// The constructor stores the sequence reference it is given, without converting it to a list.
    /// </summary>
    [Key(2)]
    public IEnumerable<NodeDto> NodesAdded { get; }
}
