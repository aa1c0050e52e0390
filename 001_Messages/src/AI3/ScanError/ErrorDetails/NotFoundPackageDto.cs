/*
 * Holds two error details: the first carries a package and a type string, the second a single
 * prefix string. Every value is read-only, set through the constructor both serializers use, keyed
 * from 0 for MessagePack and lower-case for JSON.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class NotFoundPackageDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public NotFoundPackageDto(string package, string type)
	{
		Package = package;
		Type = type;
	}

	[Key(0)]
	[JsonProperty("package")]
	public string Package { get; }

	[Key(1)]
	[JsonProperty("type")]
	public string Type { get; }
}

public class NotFoundUserPackageWithSpecifiedPrefixDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public NotFoundUserPackageWithSpecifiedPrefixDto(string prefix)
	{
		Prefix = prefix;
	}

	[Key(0)]
	[JsonProperty("prefix")]
	public string Prefix { get; }
}
