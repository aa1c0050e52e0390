using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// If multiple solutions are available in root directory
    /// </summary>
    [MessagePackObject]
    public sealed class MultipleSolutionsFoundError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is MultipleSolutionsFoundError;
    }
}
