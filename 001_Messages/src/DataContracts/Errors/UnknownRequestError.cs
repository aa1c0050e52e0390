using System;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when update/api server is unable to parse request sent by transport layer.
    /// </summary>
    [MessagePackObject]
    public sealed class UnknownRequestError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// This error has no fields, so all instances are equal and only the type is compared.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is UnknownRequestError;
    }
}
