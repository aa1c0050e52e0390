/*
 * Error detail carrying one file name that stays settable, under MessagePack key 0, rebuilt
 * through its single constructor.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class EntryPointScanErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public EntryPointScanErrorDto(string fileName)
	{
		FileName = fileName;
	}

	[Key(0)]
	public string FileName { get; set; }
}
