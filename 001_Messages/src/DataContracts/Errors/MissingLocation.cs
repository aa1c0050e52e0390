using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Missing location
    /// </summary>
    [MessagePackObject]
    public sealed class MissingLocation : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is MissingLocation;
    }
}
