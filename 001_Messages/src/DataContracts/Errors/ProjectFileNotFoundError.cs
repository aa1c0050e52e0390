using System;
using AI.Common;
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors;

/// <summary>
/// Represents an error that occurs when project file is not found.
/// </summary>
[MessagePackObject]
public sealed class ProjectFileNotFoundError : ErrorBase, IEquatable<ErrorBase>
{
    /// <summary>
    /// ProjectFileNotFoundError instance constructor.
    /// </summary>
    /// <param name="path"></param>
    [JsonConstructor, SerializationConstructor]
    public ProjectFileNotFoundError(string path) => Path = path;

    /// <summary>
    /// Project file path.
    /// </summary>
    [Key("path")]
    public string Path { get; set; }

    /// <inheritdoc/>
    [IgnoreMember, JsonIgnore]
    public override bool HasContent => true;

    /// <inheritdoc/>
    public override int GetHashCode() => new HashCode(base.GetHashCode())
        .AddText(Path, StringComparer.OrdinalIgnoreCase)
        .ToHashCode();

    /// <summary>
    /// Path compares ignoring case, matching the OrdinalIgnoreCase hash in GetHashCode, so
    /// "C:\A.csproj" and "c:\a.csproj" count as one error. ComputeHash passes true as its second
    /// argument, so it may not treat such paths the same way.
    /// </summary>
    bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ProjectFileNotFoundError instance &&
        Path.OrdinalIgnoreCaseEquals(instance.Path);

    /// <inheritdoc/>
    public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
        .Add(Path, /*caseSensitive:*/ true);
}
