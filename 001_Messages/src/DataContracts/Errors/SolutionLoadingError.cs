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
/// Represents an error that occurs when solution loading failed.
/// </summary>
[MessagePackObject]
public sealed class SolutionLoadingError : ErrorBase, IEquatable<ErrorBase>
{
    /// <summary>
    /// SolutionLoadingError instance constructor.
    /// </summary>
    /// <param name="path"></param>
    [JsonConstructor, SerializationConstructor]
    public SolutionLoadingError(string path) => Path = path;

    /// <summary>
    /// Solution path.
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
    /// Path equality ignores case, consistent with GetHashCode, and duplicate loading errors for
    /// the same solution in different casing collapse to one. ComputeHash passes true for the path,
    /// so its result may still differ for such paths.
    /// </summary>
    bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is SolutionLoadingError instance &&
        Path.OrdinalIgnoreCaseEquals(instance.Path);

    /// <inheritdoc/>
    public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
        .Add(Path, true);
}
