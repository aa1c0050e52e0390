/*
 * Error detail with four read-only strings: version, architecture, name and expected value.
 * MessagePack keys 0 to 3 follow the constructor's parameter order, and JSON uses the lower-case
 * names.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class JavaVersionErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public JavaVersionErrorDto(string version, string architecture, string name, string expected)
	{
		Version = version;
		Architecture = architecture;
		Name = name;
		Expected = expected;
	}

	[Key(0)]
	[JsonProperty("version")]
	public string Version { get; }

	[Key(1)]
	[JsonProperty("architecture")]
	public string Architecture { get; }

	[Key(2)]
	[JsonProperty("name")]
	public string Name { get; }

	[Key(3)]
	[JsonProperty("expected")]
	public string Expected { get; }
}
