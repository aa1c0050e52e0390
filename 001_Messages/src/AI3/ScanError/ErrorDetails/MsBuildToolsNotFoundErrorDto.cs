/*
 * Error detail carrying one read-only version string under MessagePack key 0 and the JSON name
 * Version.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

public sealed class MsBuildToolsNotFoundErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public MsBuildToolsNotFoundErrorDto(string version)
	{
		Version = version;
	}

	[Key(0)]
	[JsonProperty("Version")]
	public string Version { get; }
}
