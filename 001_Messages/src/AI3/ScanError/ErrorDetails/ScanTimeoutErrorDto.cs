/*
 * Error detail naming one file; the constructor parameter filename fills FileName, which JSON
 * writes as Filename.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class ScanTimeoutErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public ScanTimeoutErrorDto(string filename)
	{
		FileName = filename;
	}

	[Key(0)]
	[JsonProperty("Filename")]
	public string FileName { get; set; }
}
