using Messages.DataContracts.Errors.Abstract;
using MessagePack;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// This is raised when an error is reported but a more specific error has not yet been implemented
    /// </summary>
    [MessagePackObject]
    public sealed class EmergencyError : ErrorBase, System.IEquatable<ErrorBase>
    {
        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Any two EmergencyError instances are equal, since the type is the only thing
            // compared.
            return other is EmergencyError;
        }
    }
}
