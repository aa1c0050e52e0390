/*
 * Immutable MessagePack message that pairs a node path with the node type that path now has.
 */
using MessagePack;
using Messages.AI3.Enums;
using Messages.DataContracts.VFS.Enums;

namespace Messages.AI3;

[MessagePackObject]
public sealed class NodeChangeTypeInfoDto
{
    [SerializationConstructor]
    public NodeChangeTypeInfoDto(string nodePath, NodeType newNodeType)
    {
        NodePath = nodePath;
        NewNodeType = newNodeType;
    }

    [Key(0)]
    public string NodePath { get; }

    [Key(1)]
    public NodeType NewNodeType { get; }
}
