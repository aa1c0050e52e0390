/*
 * Error type with no fields; through IEquatable<ErrorBase>, any PythonError equals any other.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class PythonError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is PythonError;
    }
}
