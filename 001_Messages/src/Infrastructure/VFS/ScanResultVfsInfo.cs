/*
 * Immutable MessagePack record for one scan result's VFS: the result id, a root node, the
 * project's node collection and the removed nodes, at keys 0 to 3. The node type is a type
 * parameter, so the same layout carries any node type the serializer can handle.
 */
using System;
using System.Collections.Generic;
namespace Messages.Infrastructure.VFS;
[MessagePack.MessagePackObject]
public sealed class ScanResultVfsInfo<TNode>
{
    [MessagePack.SerializationConstructor]
    public ScanResultVfsInfo(Guid scanResultId, TNode root, IReadOnlyCollection<TNode> projectVfs, IReadOnlyCollection<TNode> removedNodes)
    {
        ScanResultId = scanResultId;
        Root = root;
        ProjectVfs = projectVfs;
        RemovedNodes = removedNodes;
    }

    [MessagePack.Key(0)]
    public Guid ScanResultId { get; }

    [MessagePack.Key(1)]
    public TNode Root { get; }

    [MessagePack.Key(2)]
    public IReadOnlyCollection<TNode> ProjectVfs { get; }

    [MessagePack.Key(3)]
    public IReadOnlyCollection<TNode> RemovedNodes { get; }
}
