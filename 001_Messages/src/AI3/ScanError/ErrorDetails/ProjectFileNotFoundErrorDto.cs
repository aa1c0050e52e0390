/*
 * Error detail carrying one settable path under MessagePack key 0, with JSON using the property
 * name Path.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class ProjectFileNotFoundErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public ProjectFileNotFoundErrorDto(string path)
	{
		Path = path;
	}

	[Key(0)]
	public string Path { get; set; }
}
