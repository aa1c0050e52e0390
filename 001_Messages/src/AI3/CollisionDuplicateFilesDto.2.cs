/*
 * Immutable MessagePack message that pairs one first-declaration string with a read-only
 * collection of second-declaration strings, both set once by the constructor.
 */
using System.Collections.Generic;
using MessagePack;

namespace Messages.AI3;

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
