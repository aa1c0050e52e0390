/*
 * Error detail carrying one file name, written to JSON as Filename, which matches the constructor
 * parameter fileName apart from case.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class FileNotFoundNetCoreErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public FileNotFoundNetCoreErrorDto(string fileName)
	{
		FileName = fileName;
	}

	[Key(0)]
	[JsonProperty("Filename")]
	public string FileName { get; set; }
}
