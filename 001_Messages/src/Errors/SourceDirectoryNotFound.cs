/*
 * Error type without fields; IEquatable<ErrorBase> considers every SourceDirectoryNotFound equal
 * to any other.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class SourceDirectoryNotFound : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is SourceDirectoryNotFound;
    }
}
