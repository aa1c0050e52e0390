/*
 * Error detail with one settable path string kept under MessagePack key 0 and JSON name Path.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class SolutionFileNotFoundErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public SolutionFileNotFoundErrorDto(string path)
	{
		Path = path;
	}

	[Key(0)]
	public string Path { get; set; }
}
