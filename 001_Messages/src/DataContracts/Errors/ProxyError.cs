using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when data was not proxied from job-agent in time.
    /// </summary>
    [MessagePackObject]
    public sealed class ProxyError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// This error carries no data, so equality depends only on the runtime type.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is ProxyError;
    }
}
