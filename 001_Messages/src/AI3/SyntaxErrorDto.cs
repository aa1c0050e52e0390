/*
 * Error details locating a problem by file and a start-to-end line and column span, with the found
 * text, the expected text and a message, stored under MessagePack keys 0 to 7.
 */
using Newtonsoft.Json;

namespace Messages.AI3
{
    [MessagePack.MessagePackObject]
    public sealed class SyntaxErrorDto : ErrorDetailsDto
    {
        /// <summary>
        /// Point form: the span ends where it starts. Both serializers use this constructor, and
        /// then set EndLine and EndColumn from the written values.
        /// </summary>
        [JsonConstructor, MessagePack.SerializationConstructor]
        public SyntaxErrorDto(string file, int line, int column, string actualValue, string expectedValue, string message)
            : this(file, line, column, line, column, actualValue, expectedValue, message)
        { }

        /// <summary>
        /// Full form with an explicit end position; all values are stored as given, with no check
        /// that the end follows the start.
        /// </summary>
        public SyntaxErrorDto(string file, int line, int column, int endLine, int endColumn, string actualValue, string expectedValue, string message)
        {
            File = file;
            Line = line;
            Column = column;
            EndLine = endLine;
            EndColumn = endColumn;
            ActualValue = actualValue;
            ExpectedValue = expectedValue;
            Message = message;
        }

        [MessagePack.Key(0)]
        public string File { get; set; }

        /// <summary>
        /// Line, Column, ActualValue, ExpectedValue and Message have no setters and are filled only
        /// by the constructors.
        /// </summary>
        [MessagePack.Key(1)]
        public int Line { get; }

        [MessagePack.Key(2)]
        public int Column { get; }

        [MessagePack.Key(3)]
        public string ActualValue { get; }

        [MessagePack.Key(4)]
        public string ExpectedValue { get; }

        [MessagePack.Key(5)]
        public string Message { get; }

        [MessagePack.Key(6)]
        public int EndLine { get; set; }

        [MessagePack.Key(7)]
        public int EndColumn { get; set; }
    }
}
