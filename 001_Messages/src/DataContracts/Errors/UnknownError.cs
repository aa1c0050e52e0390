/*
 * Marks an error of unknown cause; it carries no fields, so any two UnknownError instances compare
 * equal.
 */
using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents unknown error.
    /// </summary>
    [MessagePackObject]
    public sealed class UnknownError : ErrorBase, IEquatable<ErrorBase>
    {
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is UnknownError;
    }
}
