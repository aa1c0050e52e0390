/*
 * Error detail giving a name and a version as read-only strings under MessagePack keys 0 and 1 and
 * lower-case JSON names.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class NotFoundDependencyDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public NotFoundDependencyDto(string name, string version)
	{
		Name = name;
		Version = version;
	}

	[Key(0)]
	[JsonProperty("name")]
	public string Name { get; }

	[Key(1)]
	[JsonProperty("version")]
	public string Version { get; }
}
