using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when redirect limit is exceeded.
    /// </summary>
    [MessagePackObject]
    public sealed class RedirectLimitExceeded : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// This error has no fields, so any two instances compare equal.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is RedirectLimitExceeded;
    }
}
