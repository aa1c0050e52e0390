using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Java Arguments are not valid for analysis. Java command is part of arguments
    /// </summary>
    [MessagePackObject]
    public class JavaArgumentsValidationError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is JavaArgumentsValidationError;
    }
}
