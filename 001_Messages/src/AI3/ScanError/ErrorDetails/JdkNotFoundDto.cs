/*
 * Error detail giving an expected path and expected version as read-only strings, under
 * MessagePack keys 0 and 1 and JSON names expectedPath and expectedVersion.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class JdkNotFoundDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public JdkNotFoundDto(string expectedPath, string expectedVersion)
	{
		ExpectedPath = expectedPath;
		ExpectedVersion = expectedVersion;
	}

	[Key(0)]
	[JsonProperty("expectedPath")]
	public string ExpectedPath { get; }

	[Key(1)]
	[JsonProperty("expectedVersion")]
	public string ExpectedVersion { get; }
}
