using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors;

/// <summary>
/// Represents an error that occurs when source directory is not found.
/// </summary>
[MessagePackObject]
public sealed class SourceDirectoryNotFound : ErrorBase, IEquatable<ErrorBase>
{
    /// <summary>
    /// This error has no fields, so only the runtime type is compared.
    /// </summary>
    bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is SourceDirectoryNotFound;
}
