using System;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Messages.Errors
{
    /// <summary>
    /// Error in a pattern at a span given by start and end line and column. All seven values take
    /// part in equality and in both hash methods, so two reports of the same pattern at different
    /// positions or with different messages are distinct.
    /// </summary>
    public class PatternError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        ///     Gets or sets the pattern key.
        /// </summary>
        [Key("patternKey")]
        public string PatternKey { get; set; }

        /// <summary>
        ///     Gets or sets the pattern.
        /// </summary>
        [Key("pattern")]
        public string Pattern { get; set; }

        /// <summary>
        ///     Gets the line where the error occurs.
        /// </summary>
        [Key("line")]
        public int Line { get; }

        /// <summary>
        ///     Gets the column where the error occurs.
        /// </summary>
        [Key("column")]
        public int Column { get; }

        /// <summary>
        ///     Gets the ending line where the error occurs.
        /// </summary>
        [Key("endLine")]
        public int EndLine { get; }

        /// <summary>
        ///     Gets the ending column where the error occurs.
        /// </summary>
        [Key("endColumn")]
        public int EndColumn { get; }

        /// <summary>
        ///     Gets the detailed error message.
        /// </summary>
        [Key("message")]
        public string Message { get; }

        /// <summary>
        /// Line, column and their ends are taken as given; no check here orders start before end or
        /// rejects negative values.
        /// </summary>
        [JsonConstructor, SerializationConstructor]
        public PatternError(string patternKey, string pattern, int line, int column, int endLine, int endColumn, string message)
        {
            // PatternKey and Pattern keep public setters, so changing them after construction
            // alters equality and the hash. CanShowMoreInfo is false when Pattern is null, empty
            // or whitespace only.
            PatternKey = patternKey;
            Pattern = pattern;
            Line = line;
            Column = column;
            EndLine = endLine;
            EndColumn = endColumn;
            // Message is its own serialized field and is not the template text passed to the
            // formatter.
            Message = message;
        }

        /// <inheritdoc />
        [JsonIgnore, IgnoreMember]
        public override bool HasContent => true;

        /// <summary>
        /// Value to determine if we can show more information on UI.
        /// </summary>
        [JsonIgnore, IgnoreMember]
        public bool CanShowMoreInfo => !string.IsNullOrWhiteSpace(Pattern);

        /// <inheritdoc />
        public override int GetHashCode() =>
            new AI.Common.HashCode(base.GetHashCode())
                .AddText(PatternKey)
                .AddText(Pattern)
                .Add(Line)
                .Add(Column)
                .Add(EndLine)
                .Add(EndColumn)
                .AddText(Message);

        /// <inheritdoc />
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) =>
            other is PatternError error
            && PatternKey.OrdinalEquals(error.PatternKey)
            && Pattern.OrdinalEquals(error.Pattern)
            && Line == error.Line
            && Column == error.Column
            && EndLine == error.EndLine
            && EndColumn == error.EndColumn
            && Message.OrdinalEquals(error.Message);

        /// <inheritdoc />
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) =>
            base.ComputeHash(computer)
                .Add(PatternKey)
                .Add(Pattern)
                .Add(Line)
                .Add(Column)
                .Add(EndLine)
                .Add(EndColumn)
                .Add(Message);
    }
}
