/*
 * Error detail holding a begin and end line and a begin and end column, all read-only integers.
 * Keys 0 to 3 follow the constructor's parameter order: BeginLine, EndLine, BeginColumn,
 * EndColumn.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class CustomRulesFormatErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public CustomRulesFormatErrorDto(int beginLine, int endLine, int beginColumn, int endColumn)
	{
		BeginLine = beginLine;
		EndLine = endLine;
		BeginColumn = beginColumn;
		EndColumn = endColumn;
	}

	[Key(0)]
	public int BeginLine { get; }

	[Key(1)]
	public int EndLine { get; }

	[Key(2)]
	public int BeginColumn { get; }

	[Key(3)]
	public int EndColumn { get; }
}
