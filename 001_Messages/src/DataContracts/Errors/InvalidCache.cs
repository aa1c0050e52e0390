using Messages.DataContracts.Errors.Abstract;
using MessagePack;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Invalid cache error. No extra parameters as it is destructive
    /// </summary>
    [MessagePackObject]
    public sealed class InvalidCache : ErrorBase, System.IEquatable<ErrorBase>
    {
        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Carries no details, so any two InvalidCache instances are equal.
            return other is InvalidCache;
        }
    }
}
