/*
 * Error detail pairing a message with the name of the current encoding, both read-only, under
 * MessagePack keys 0 and 1 and camel-case JSON names.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class EncodingErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public EncodingErrorDto(string message, string currentEncoding)
	{
		Message = message;
		CurrentEncoding = currentEncoding;
	}

	[JsonProperty("message")]
	[Key(0)]
	public string Message { get; }

	[JsonProperty("currentEncoding")]
	[Key(1)]
	public string CurrentEncoding { get; }
}
