/*
 * Error detail for a pattern, holding its key, its text, a start and end position and a message
 * under MessagePack keys 0 to 6.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

public class PatternErrorDto : ErrorDetailsDto
{
	/// <summary>
	/// The start position is exposed as Line and Column, so JsonProperty on beginLine and
	/// beginColumn feeds JSON Line and Column back into those parameters.
	/// </summary>
	[JsonConstructor]
	[SerializationConstructor]
	public PatternErrorDto(string patternKey, string pattern, [JsonProperty("Line")] int beginLine,
		[JsonProperty("Column")] int beginColumn, int endLine,
		int endColumn, string message)
	{
		PatternKey = patternKey;
		Pattern = pattern;
		Line = beginLine;
		Column = beginColumn;
		EndLine = endLine;
		EndColumn = endColumn;
		Message = message;
	}

	[Key(0)]
	public string PatternKey { get; set; }

	[Key(1)]
	public string Pattern { get; set; }

	[Key(2)]
	public int Line { get; }

	[Key(3)]
	public int Column { get; }

	[Key(4)]
	public int EndLine { get; }

	[Key(5)]
	public int EndColumn { get; }

	[Key(6)]
	public string Message { get; }
}
