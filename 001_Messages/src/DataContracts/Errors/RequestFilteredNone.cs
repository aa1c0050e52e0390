/*
 * A field-less MessagePack error whose equality depends only on the other object's type.
 */
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using System;

namespace Messages.DataContracts.Errors;

[MessagePackObject]
public sealed class RequestFilteredNone : ErrorBase, IEquatable<ErrorBase>
{
    /// <summary>
    /// A null argument or any other ErrorBase subtype yields false.
    /// </summary>
    bool IEquatable<ErrorBase>.Equals(ErrorBase other)
        => other is RequestFilteredNone;

    public RequestFilteredNone() { }
}
