/*
 * Field-free error payload: any two instances are equal, and all of them share the type-based hash
 * from ErrorBase.
 */
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public sealed class UnreachableRedirectError : ErrorBase, IEquatable<ErrorBase>
    {
        bool IEquatable<ErrorBase>.Equals([AllowNull] ErrorBase other)
        {
            return other is UnreachableRedirectError;
        }
    }
}
