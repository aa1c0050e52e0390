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
/// Represents an error that occurs when solution file is not found.
/// </summary>
[MessagePackObject]
public sealed class SolutionFileNotFoundError : ErrorBase, IEquatable<ErrorBase>
{
    /// <summary>
    /// SolutionFileNotFoundError instance constructor.
    /// </summary>
    /// <param name="path"></param>
    [JsonConstructor, SerializationConstructor]
    public SolutionFileNotFoundError(string path) => Path = path;

    /// <summary>
    /// Solution file path.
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
    /// The solution path compares ignoring case, in step with the OrdinalIgnoreCase hash, so paths
    /// that differ only in letter case count as one error. ComputeHash passes true for the same
    /// path, so its result may still differ for such paths.
    /// </summary>
    bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is SolutionFileNotFoundError instance &&
        Path.OrdinalIgnoreCaseEquals(instance.Path);

    /// <inheritdoc/>
    public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
        .Add(Path, true);
}
