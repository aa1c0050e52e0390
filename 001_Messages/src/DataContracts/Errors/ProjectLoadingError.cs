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
/// Represents an error that occurs when project loading failed.
/// </summary>
[MessagePackObject]
public sealed class ProjectLoadingError : ErrorBase, IEquatable<ErrorBase>
{
    /// <summary>
    /// ProjectLoadingError instance constructor.
    /// </summary>
    /// <param name="path"></param>
    [JsonConstructor, SerializationConstructor]
    public ProjectLoadingError(string path) => Path = path;

    /// <summary>
    /// Project path.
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
    /// Path compares ignoring case, in step with the OrdinalIgnoreCase hash in GetHashCode. Paths
    /// that differ only in letter case therefore count as one loading error. ComputeHash passes
    /// true for the same path, so its result may still differ for such paths.
    /// </summary>
    bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ProjectLoadingError instance &&
        Path.OrdinalIgnoreCaseEquals(instance.Path);

    /// <inheritdoc/>
    public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
        .Add(Path, true);
}
