/*
 * Error detail naming one file in a settable property, serialized under MessagePack key 0 and the
 * JSON name Filename.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class InsufficientMemoryDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public InsufficientMemoryDto(string fileName)
	{
		FileName = fileName;
	}

	[Key(0)]
	[JsonProperty("Filename")]
	public string FileName { get; set; }
}
