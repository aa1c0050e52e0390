/*
 * Immutable MessagePack message that reports a NodeStatus for the node at a given physical path.
 */
using MessagePack;
using Messages.DataContracts.VFS.Enums;

namespace Messages.AI3;

[MessagePackObject]
public sealed class NodeScanStatusDto
{
    [SerializationConstructor]
    public NodeScanStatusDto(string physicalPath, NodeStatus status)
    {
        PhysicalPath = physicalPath;
        Status = status;
    }

    [Key(0)]
    public string PhysicalPath { get; }

    [Key(1)]
    public NodeStatus Status { get; }
}
