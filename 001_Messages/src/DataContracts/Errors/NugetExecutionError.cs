using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Nuget execution error
    /// </summary>
    [MessagePackObject]
    public sealed class NugetExecutionError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is NugetExecutionError;
    }
}
