/*
 * Immutable MessagePack message pairing one declaration string with a read-only collection of
 * further declaration strings, serialized by position through the marked constructor.
 */
using MessagePack;
using System.Collections.Generic;

namespace Messages.AI3
{
    [MessagePackObject]
    public sealed class CollisionDuplicateFilesDto
    {
        [SerializationConstructor]
        public CollisionDuplicateFilesDto(string firstDeclaration, IReadOnlyCollection<string> secondDeclarations)
        {
            FirstDeclaration = firstDeclaration;
            SecondDeclarations = secondDeclarations;
        }

        [Key(0)]
        public string FirstDeclaration { get; }

        [Key(1)]
        public IReadOnlyCollection<string> SecondDeclarations { get; }
    }
}
