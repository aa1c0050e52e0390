/*
 * Immutable MessagePack record listing node paths ignored for one scan application type. The path
 * collection is kept as given, not copied.
 */
using Messages.DataContracts.Enums;
using System.Collections.Generic;
namespace Messages.Infrastructure.VFS;
[MessagePack.MessagePackObject]
public sealed class NodesIgnoredInfo
{
    [MessagePack.SerializationConstructor]
    public NodesIgnoredInfo(ScanAppType scanAppType, IReadOnlyCollection<string> nodePaths)
    {
        ScanAppType = scanAppType;
        NodePaths = nodePaths;
    }

    [MessagePack.Key(0)]
    public ScanAppType ScanAppType { get; }

    [MessagePack.Key(1)]
    public IReadOnlyCollection<string> NodePaths { get; }
}
