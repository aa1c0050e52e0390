/*
 * Error detail holding one settable file path, stored under MessagePack key 0 and a camel-case
 * JSON name that matches its constructor parameter.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class ErrorWhileDecompilingDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public ErrorWhileDecompilingDto(string fileToDecompile)
	{
		FileToDecompile = fileToDecompile;
	}

	[Key(0)]
	[JsonProperty("fileToDecompile")]
	public string FileToDecompile { get; set; }
}
