/*
 * Immutable MessagePack message that carries a read-only collection of physical paths, set once by
 * the constructor and serialized under key 0.
 */
using System.Collections.Generic;
using MessagePack;

namespace Messages.AI3;

[MessagePackObject]
public sealed class IgnoredNodesDto
{
    [SerializationConstructor]
    public IgnoredNodesDto(IReadOnlyCollection<string> physicalPaths)
    {
        PhysicalPaths = physicalPaths;
    }

    [Key(0)]
    public IReadOnlyCollection<string> PhysicalPaths { get; }
}
