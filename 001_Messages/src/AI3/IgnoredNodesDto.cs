/*
 * Immutable MessagePack message holding a read-only collection of physical path strings at key 0,
 * set only through the serialization constructor.
 */
using MessagePack;
using System.Collections.Generic;

namespace Messages.AI3
{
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
}
