/*
 * Data-free error type; IEquatable<ErrorBase> equality holds between any two RedirectFiltered
 * instances.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class RedirectFiltered : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is RedirectFiltered;
    }
}
