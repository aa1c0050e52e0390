/*
 * Error detail keeping the parameters as one read-only string under MessagePack key 0; JSON uses
 * the property name Parameters.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class IncompatibleStartupParametersDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public IncompatibleStartupParametersDto(string parameters)
	{
		Parameters = parameters;
	}

	[Key(0)]
	public string Parameters { get; }
}
