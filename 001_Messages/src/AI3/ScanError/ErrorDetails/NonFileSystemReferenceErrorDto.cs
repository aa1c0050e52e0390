/*
 * Error detail pairing a project name with a schema string, both read-only, under MessagePack keys
 * 0 and 1 with default JSON property names.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class NonFileSystemReferenceErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public NonFileSystemReferenceErrorDto(string projectName, string schema)
	{
		ProjectName = projectName;
		Schema = schema;
	}

	[Key(0)]
	public string ProjectName { get; }

	[Key(1)]
	public string Schema { get; }
}
