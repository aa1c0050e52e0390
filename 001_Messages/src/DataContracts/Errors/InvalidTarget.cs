using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Invalid target, when target within same structure alaready exists
    /// </summary>
    [MessagePackObject]
    public sealed class InvalidTarget : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is InvalidTarget;
    }
}
