using Messages.DataContracts.Errors.Abstract;
using MessagePack;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Download was stopped because of download limit is exceeded (wav license only)
    /// </summary>
    [MessagePackObject]
    public sealed class DownloadLimitExceeded : ErrorBase, System.IEquatable<ErrorBase>
    {
        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
		{
            // Equality is based on the type alone, because the limit value is not stored.
            return other is DownloadLimitExceeded;
		}
	}
}
