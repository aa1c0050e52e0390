using Messages.DataContracts.Errors.Abstract;
using MessagePack;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Connection timeout error. No extra parameters (such as expected returned Content-Length) as it is not reliable
    /// </summary>
    [MessagePackObject]
    public sealed class ConnectionTimeout : ErrorBase, System.IEquatable<ErrorBase>
    {
        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Any ConnectionTimeout equals any other, because the type carries no fields to
            // compare.
            return other is ConnectionTimeout;
        }
    }
}
