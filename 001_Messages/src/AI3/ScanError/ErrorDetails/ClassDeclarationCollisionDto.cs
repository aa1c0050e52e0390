/*
 * Error detail naming a type and two colliding declarations, each under a fixed MessagePack key
 * and a camel-case JSON name.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class ClassDeclarationCollisionDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public ClassDeclarationCollisionDto(string type, string firstDeclaration, string secondDeclaration)
	{
		Type = type;
		FirstDeclaration = firstDeclaration;
		SecondDeclaration = secondDeclaration;
	}

	[Key(0)]
	[JsonProperty("type")]
	public string Type { get; }

	/// <summary>
	/// Unlike Type, both declarations can be reassigned after construction.
	/// </summary>
	[Key(1)]
	[JsonProperty("firstDeclaration")]
	public string FirstDeclaration { get; set; }

	[Key(2)]
	[JsonProperty("secondDeclaration")]
	public string SecondDeclaration { get; set; }
}
