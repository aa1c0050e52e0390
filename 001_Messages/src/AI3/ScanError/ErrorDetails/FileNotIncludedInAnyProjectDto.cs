/*
 * Error detail holding one file name, settable after construction, under MessagePack key 0 and the
 * JSON name Filename.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class FileNotIncludedInAnyProjectDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public FileNotIncludedInAnyProjectDto(string fileName)
	{
		FileName = fileName;
	}

	[Key(0)]
	[JsonProperty("Filename")]
	public string FileName { get; set; }
}
