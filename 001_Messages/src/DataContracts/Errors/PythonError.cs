using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when Python script fails.
    /// </summary>
    [MessagePackObject]
    public sealed class PythonError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// This error has no fields, so all instances of the type compare equal.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is PythonError;
    }
}
