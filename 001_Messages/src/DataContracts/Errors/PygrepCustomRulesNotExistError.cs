using System;
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;

namespace Messages.DataContracts.Errors;

/// <summary>
/// Represents an error that occurs when pygrep.yml file doesn't exist.
/// </summary>
[MessagePackObject]
public class PygrepCustomRulesNotExistError : ErrorBase, IEquatable<ErrorBase>
{
    /// <summary>
    /// PygrepCustomRulesNotExistError instance constructor.
    /// </summary>
    /// <param name="path"></param>
    [JsonConstructor, SerializationConstructor]
    public PygrepCustomRulesNotExistError(string path) => Path = path;

    /// <summary>
    /// Path to rules file.
    /// </summary> 
    [Key("path")]
    public string Path { get; }

    /// <inheritdoc/>
    protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
    {
        // Every "{path}" token in the localized template becomes the rules file path. For example,
        // "Not found: {path}" with Path "rules/pygrep.yml" gives "Not found: rules/pygrep.yml".
        // The originalErrorMessage argument is ignored.
        return message.Replace("{path}", Path);
    }

    /// <inheritdoc/>
    public override int GetHashCode() => new AI.Common.HashCode(base.GetHashCode())
        .Add(Path)
        .ToHashCode();

    /// <summary>
    /// Unlike the project and solution errors, this comparison is exact and case-sensitive. That
    /// keeps it consistent with the plain Add(Path) in GetHashCode and ComputeHash.
    /// </summary>
    bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is PygrepCustomRulesNotExistError instance &&
        Path == instance.Path;

    /// <inheritdoc/>
    public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
        .Add(Path);
}
