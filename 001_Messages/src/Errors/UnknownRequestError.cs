/*
 * Serializable error with no data; every UnknownRequestError equals any other UnknownRequestError
 * under IEquatable<ErrorBase>.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject]
    public sealed class UnknownRequestError : ErrorBase, IEquatable<ErrorBase>
    {
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            return other is UnknownRequestError;
        }
    }
}
