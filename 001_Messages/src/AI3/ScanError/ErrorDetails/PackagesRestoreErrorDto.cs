/*
 * Error detail with one read-only type string, serialized under MessagePack key 0.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

public class PackagesRestoreErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public PackagesRestoreErrorDto(string type)
	{
		Type = type;
	}

	[Key(0)]
	public string Type { get; }
}
