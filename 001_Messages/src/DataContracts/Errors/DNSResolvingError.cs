using Messages.DataContracts.Errors.Abstract;
using MessagePack;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Unable to resolve IP for given url (DNS)
    /// </summary>
    [MessagePackObject]
    public sealed class DNSResolvingError : ErrorBase, System.IEquatable<ErrorBase>
    {
        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // All DNS resolution failures are treated as one equal value.
            return other is DNSResolvingError;
        }
    }
}
