/*
 * Error type with no data of its own; through IEquatable<ErrorBase>, any MavenError equals any
 * other.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class MavenError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is MavenError;
    }
}
