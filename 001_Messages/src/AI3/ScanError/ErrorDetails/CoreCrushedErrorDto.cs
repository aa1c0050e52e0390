/*
 * Error detail with an integer exit code and a core type string, written under MessagePack keys 0
 * and 1 and JSON names ExitCode and CoreType.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class CoreCrushedErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public CoreCrushedErrorDto(int exitCode, string coreType)
	{
		ExitCode = exitCode;
		CoreType = coreType;
	}

	[Key(0)]
	[JsonProperty("ExitCode")]
	public int ExitCode { get; }

	[Key(1)]
	[JsonProperty("CoreType")]
	public string CoreType { get; }
}
