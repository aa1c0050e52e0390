/*
 * Error detail naming a core type in a settable string, under MessagePack key 0 and the JSON name
 * coreType.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

public class ScanGlobalTimeoutErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public ScanGlobalTimeoutErrorDto(string coreType)
	{
		CoreType = coreType;
	}

	[Key(0)]
	[JsonProperty("coreType")]
	public string CoreType { get; set; }
}
