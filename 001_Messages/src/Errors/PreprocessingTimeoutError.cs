/*
 * Field-less error type; IEquatable<ErrorBase> treats any two PreprocessingTimeoutError instances
 * as equal.
 */
using System;
using MessagePack;
using Utilities.Common;

namespace Messages.Errors
{
    [MessagePackObject(false)]
    public sealed class PreprocessingTimeoutError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is PreprocessingTimeoutError;
    }
}
