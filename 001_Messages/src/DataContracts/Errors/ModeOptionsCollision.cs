using System;

using MessagePack;
using Messages.DataContracts.Errors.Abstract;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Workspace path option collides with the location per mode option
    /// </summary>
    [MessagePackObject]
    public sealed class ModeOptionsCollision : ErrorBase, IEquatable<ErrorBase>
    {
        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
            => other is ModeOptionsCollision;
    }
}
