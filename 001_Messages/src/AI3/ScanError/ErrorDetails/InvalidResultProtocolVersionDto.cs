/*
 * Error detail recording a requested version and the version used instead, both strings under
 * MessagePack keys 0 and 1 and fixed at construction.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class InvalidResultProtocolVersionDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public InvalidResultProtocolVersionDto(string requestedVersion, string versionUsedInstead)
	{
		RequestedVersion = requestedVersion;
		VersionUsedInstead = versionUsedInstead;
	}

	[Key(0)]
	public string RequestedVersion { get; }

	[Key(1)]
	public string VersionUsedInstead { get; }
}
