/*
 * Error detail holding a single path that stays settable, stored under MessagePack key 0 and JSON
 * name Path.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class ProjectLoadingErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public ProjectLoadingErrorDto(string path)
	{
		Path = path;
	}

	[Key(0)]
	public string Path { get; set; }
}
