using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when target is static.
    /// </summary>
    [MessagePackObject]
    public sealed class TargetPageIsStaticError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// This error carries no data, so equality depends on the type alone.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is TargetPageIsStaticError;
    }
}
