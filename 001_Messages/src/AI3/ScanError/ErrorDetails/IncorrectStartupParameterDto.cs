/*
 * Error detail carrying one read-only parameter string, set only through the constructor that both
 * serializers call.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class IncorrectStartupParameterDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public IncorrectStartupParameterDto(string parameter)
	{
		Parameter = parameter;
	}

	[Key(0)]
	public string Parameter { get; }
}
