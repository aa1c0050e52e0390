/*
 * Sealed MessagePack error type that adds no members of its own.
 */
using Messages.DataContracts.Errors.Abstract;
using MessagePack;

namespace Messages.DataContracts.Errors
{
    [MessagePackObject]
    public sealed class TargetRedirectLimitError : ErrorBase, System.IEquatable<ErrorBase>
    {
        /// <summary>
        /// Equality compares type only: any instance of this class matches, while null or another
        /// error type does not.
        /// </summary>
        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            return other is TargetRedirectLimitError;
        }
    }
}
