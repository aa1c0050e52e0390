/*
 * Error detail locating a missing reference: the referenced value, the file it appears in, a line
 * and column span, and a message. Keys 0 to 6 follow the constructor's parameter order, and only
 * File can be reassigned afterwards.
 */
using MessagePack;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;

namespace Messages.AI3.ScanError.ErrorDetails;

[MessagePackObject]
public sealed class FileNotFoundErrorDto : ErrorDetailsDto
{
	[JsonConstructor]
	[SerializationConstructor]
	public FileNotFoundErrorDto(string value, string file, int beginLine, int endLine, int beginColumn,
		int endColumn, string message)
	{
		Value = value;
		File = file;
		BeginLine = beginLine;
		EndLine = endLine;
		BeginColumn = beginColumn;
		EndColumn = endColumn;
		Message = message;
	}

	[Key(0)]
	public string Value { get; }

	[Key(1)]
	public string File { get; set; }

	[Key(2)]
	public int BeginLine { get; }

	[Key(3)]
	public int EndLine { get; }

	[Key(4)]
	public int BeginColumn { get; }

	[Key(5)]
	public int EndColumn { get; }

	[Key(6)]
	public string Message { get; }
}
