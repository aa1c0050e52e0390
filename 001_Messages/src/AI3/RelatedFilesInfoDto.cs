/*
 * Immutable MessagePack message that links one file to a read-only collection of related file
 * strings, both set once by the constructor.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Messages.Serialization.MessagePackFormatters.Common;

namespace Messages.AI3;

[MessagePackObject]
public sealed class RelatedFilesInfoDto
{
    [SerializationConstructor]
    public RelatedFilesInfoDto(string file, IReadOnlyCollection<string> relatedFiles)
    {
        File = file;
        RelatedFiles = relatedFiles;
    }

    [Key(0)]
    public string File { get; }

    /// <summary>
    /// MessagePack passes StringComparison.OrdinalIgnoreCase to the ReadOnlyHashSetFormatter
    /// constructor, and that formatter serializes this collection.
    /// </summary>
    [Key(1)]
    [MessagePackFormatter(typeof(ReadOnlyHashSetFormatter), StringComparison.OrdinalIgnoreCase)]
    public IReadOnlyCollection<string> RelatedFiles { get; }
}
