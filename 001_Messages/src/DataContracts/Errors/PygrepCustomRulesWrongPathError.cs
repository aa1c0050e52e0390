using System;
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;

namespace Messages.DataContracts.Errors;

/// <summary>
/// Represents an error that occurs when path to pygrep.yml file is wrong.
/// </summary>
[MessagePackObject]
public class PygrepCustomRulesWrongPathError : ErrorBase, IEquatable<ErrorBase>
{
    /// <summary>
    /// PygrepCustomRulesWrongPathError instance constructor.
    /// </summary>
    /// <param name="path"></param>
    [JsonConstructor, SerializationConstructor]
    public PygrepCustomRulesWrongPathError(string path) => Path = path;

    /// <summary>
    /// Path to rules file.
    /// </summary> 
    [Key("path")]
    public string Path { get; }

    /// <inheritdoc/>
    protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
    {
        // Every "{path}" placeholder in the template is replaced with the path as stored. For
        // example, "Wrong path {path}" with Path "x.yml" gives "Wrong path x.yml".
        return message.Replace("{path}", Path);
    }

    /// <inheritdoc/>
    public override int GetHashCode() => new AI.Common.HashCode(base.GetHashCode())
        .Add(Path)
        .ToHashCode();

    /// <summary>
    /// Path compares with ==, which is ordinal and case-sensitive, in step with the plain Add(Path)
    /// hashing. Two paths differing only in case are different errors here.
    /// </summary>
    bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is PygrepCustomRulesWrongPathError instance &&
        Path == instance.Path;

    /// <inheritdoc/>
    public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
        .Add(Path);
}
