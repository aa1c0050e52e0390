/*
 * Error detail pairing the resource to scan with an application directory; both strings stay
 * settable and use MessagePack keys 0 and 1 and camel-case JSON names.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class NoResourceToScanInAppDirDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public NoResourceToScanInAppDirDto(string resourceToScan, string appDir)
	{
		ResourceToScan = resourceToScan;
		AppDir = appDir;
	}

	[Key(0)]
	[JsonProperty("resourceToScan")]
	public string ResourceToScan { get; set; }

	[Key(1)]
	[JsonProperty("appDir")]
	public string AppDir { get; set; }
}
