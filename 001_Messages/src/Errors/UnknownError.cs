/*
 * Serializable error with no data; any two UnknownError instances are equal through
 * IEquatable<ErrorBase>.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject]
    public sealed class UnknownError : ErrorBase, IEquatable<ErrorBase>
    {
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            return other is UnknownError;
        }
    }
}
