/*
 * Error type holding no data; under IEquatable<ErrorBase>, every NpmExecutionError equals any
 * other.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class NpmExecutionError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is NpmExecutionError;
    }
}
