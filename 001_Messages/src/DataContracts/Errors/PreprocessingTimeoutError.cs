using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when flawf parsing timeouts.
    /// </summary>
    [MessagePackObject]
    public sealed class PreprocessingTimeoutError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// This error carries no data, so every instance equals every other one of this type.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is PreprocessingTimeoutError;
    }
}
