/*
 * Error detail carrying one project name, fixed at construction and rebuilt through the
 * constructor both serializers use.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class CanNotCreateProjectErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public CanNotCreateProjectErrorDto(string projectName)
	{
		ProjectName = projectName;
	}

	[Key(0)]
	public string ProjectName { get; }
}
