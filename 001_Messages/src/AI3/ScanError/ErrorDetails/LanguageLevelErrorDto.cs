/*
 * Error detail pairing a file with an unsupported language level; File stays settable while the
 * level is fixed, under keys 0 and 1.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class LanguageLevelErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public LanguageLevelErrorDto(string file, string unsupportedLanguageLevel)
	{
		File = file;
		UnsupportedLanguageLevel = unsupportedLanguageLevel;
	}

	[Key(0)]
	public string File { get; set; }

	[Key(1)]
	public string UnsupportedLanguageLevel { get; }
}
