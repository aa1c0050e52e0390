/*
 * Field-less error type; IEquatable<ErrorBase> treats all RedirectFilteredNone instances as equal
 * to one another.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class RequestFilteredNone : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is RequestFilteredNone;
    }
}
