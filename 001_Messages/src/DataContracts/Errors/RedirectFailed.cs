using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when sending request to redirected server fails.
    /// </summary>
    [MessagePackObject]
    public sealed class RedirectFailed : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// This error has no fields, so equality depends on the type alone.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is RedirectFailed;
    }
}
