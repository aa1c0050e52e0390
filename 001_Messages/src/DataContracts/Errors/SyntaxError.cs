using System;
using AI.Common;
using MessagePack;
using Messages.DataContracts.Errors.Abstract;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// Represents an error that occurs when syntax check of files fails.
    /// </summary>
    [MessagePackObject]
    public sealed class SyntaxError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// SyntaxError instance constructor.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="line"></param>
        /// <param name="column"></param>
        /// <param name="endLine"></param>
        /// <param name="endColumn"></param>
        /// <param name="actualValue"></param>
        /// <param name="expectedValue"></param>
        /// <param name="message"></param>
        [JsonConstructor, SerializationConstructor]
        public SyntaxError(
            string file,
            int line,
            int column,
            int endLine,
            int endColumn,
            string actualValue,
            string expectedValue,
            string message)
        {
            // This constructor is marked for both JSON and MessagePack, so its parameter names
            // must keep matching the serialized keys.
            File = file;
            Line = line;
            Column = column;
            EndLine = endLine;
            EndColumn = endColumn;
            // ActualValue and ExpectedValue may be null. The constructor does not check them, and
            // CanShowMoreInfo is false unless both are non-blank.
            ActualValue = actualValue;
            ExpectedValue = expectedValue;
            Message = message;
        }

        /// <summary>
        /// Legacy constructor.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="line"></param>
        /// <param name="column"></param>
        /// <param name="actualValue"></param>
        /// <param name="expectedValue"></param>
        /// <param name="message"></param>
        public SyntaxError(
            string file,
            int line,
            int column,
            string actualValue,
            string expectedValue,
            string message)
            : this(file, line, column, line, column, actualValue, expectedValue, message)
        {
        }

        /// <summary>
        /// File path on which syntax check failed.
        /// </summary>
        [Key("file")]
        public string File { get; set; }

        /// <summary>
        /// Exact line on which syntax check failure was detected.
        /// </summary>
        [Key("line")]
        public int Line { get; }

        /// <summary>
        /// Exact column on which syntax check failure starts.
        /// </summary>
        [Key("column")]
        public int Column { get; }

        /// <summary>
        /// Regular expression in case of pygrep, normalized source code in case of roslyn.
        /// Null for other cases.
        /// </summary>
        [Key("actualValue")]
        public string ActualValue { get; }

        /// <summary>
        /// Because two pragmas are presented in one bloc - it need to known which one was expected.
        /// Regular expression in case of pygrep, normalized source code in case of roslyn.
        /// Null for other cases.
        /// </summary>
        [Key("expectedValue")]
        public string ExpectedValue { get; }

        /// <summary>
        /// Raw error output from check.
        /// </summary>
        [Key("message")]
        public string Message { get; }

        /// <summary>
        /// Exact line on which syntax check failure ended.
        /// If no more specific range was provided, equal to Line.
        /// </summary>
        [Key("endLine")]
        public int EndLine { get; }

        /// <summary>
        /// Exact column on which syntax check failure ended.
        /// If no more specific range was provided, equal to Column.
        /// </summary>
        [Key("endColumn")]
        public int EndColumn { get; }

        /// <inheritdoc/>
        [IgnoreMember, JsonIgnore]
        public override bool HasContent => true;

        /// <summary>
        /// Determines whether can we provide more info for this error.
        /// </summary>
        [IgnoreMember, JsonIgnore]
        public bool CanShowMoreInfo =>
            !string.IsNullOrWhiteSpace(ActualValue) &&
            !string.IsNullOrWhiteSpace(ExpectedValue);

        /// <inheritdoc/>
        public override int GetHashCode() => new HashCode(base.GetHashCode())
            .AddText(File, StringComparer.OrdinalIgnoreCase)
            .Add(Line)
            .Add(Column)
            .Add(EndLine)
            .Add(EndColumn)
            .AddText(ActualValue)
            .AddText(ExpectedValue)
            .AddText(Message)
            .ToHashCode();

        /// <summary>
        /// The positions are compared first, as cheap integer checks, before any strings. File
        /// ignores case, matching its OrdinalIgnoreCase hash, while the other three strings compare
        /// case-sensitively with ordinal rules. This must stay aligned with GetHashCode: for
        /// example, files "A.cs" and "a.cs" with the same position and text are equal and hash the
        /// same. Any new field belongs in Equals, GetHashCode and ComputeHash alike.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is SyntaxError instance
            && Line == instance.Line
            && Column == instance.Column
            && EndLine == instance.EndLine
            && EndColumn == instance.EndColumn
            && File.OrdinalIgnoreCaseEquals(instance.File)
            && ActualValue.OrdinalEquals(instance.ActualValue)
            && ExpectedValue.OrdinalEquals(instance.ExpectedValue)
            && Message.OrdinalEquals(instance.Message);

        /// <inheritdoc/>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
            .Add(File, /*caseSensitive:*/ true)
            .Add(Line)
            .Add(Column)
            .Add(EndLine)
            .Add(EndColumn)
            .Add(ActualValue)
            .Add(ExpectedValue)
            .Add(Message);
    }
}
