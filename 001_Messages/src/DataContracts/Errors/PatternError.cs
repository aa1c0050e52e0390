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
    /// Pattern error.
    /// </summary>
    public class PatternError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// PatternError instance constructor.
        /// </summary>
        /// <param name="patternKey"></param>
        /// <param name="pattern"></param>
        /// <param name="line"></param>
        /// <param name="column"></param>
        /// <param name="endLine"></param>
        /// <param name="endColumn"></param>
        /// <param name="message"></param>
        [JsonConstructor, SerializationConstructor]
        public PatternError(
            string patternKey,
            string pattern,
            int line,
            int column,
            int endLine,
            int endColumn,
            string message)
        {
            // The start and end positions are stored exactly as given, so callers that have no
            // range pass the same line and column twice.
            PatternKey = patternKey;
            Pattern = pattern;
            Line = line;
            Column = column;
            EndLine = endLine;
            EndColumn = endColumn;
            Message = message;
        }

        /// <summary>
        /// Pattern key.
        /// </summary>
        [Key("patternKey")]
        public string PatternKey { get; set; }

        /// <summary>
        /// Regular expression in case of pygrep.
        /// Null for other cases.
        /// </summary>
        [Key("pattern")]
        public string Pattern { get; set; }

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

        /// <summary>
        /// Raw error output from check.
        /// </summary>
        [Key("message")]
        public string Message { get; }

        /// <inheritdoc/>
        [IgnoreMember, JsonIgnore]
        public override bool HasContent => true;

        /// <summary>
        /// Determines whether can we provide more info for this error.
        /// </summary>
        [IgnoreMember, JsonIgnore]
        public bool CanShowMoreInfo => !string.IsNullOrWhiteSpace(Pattern);

        /// <inheritdoc/>
        public override int GetHashCode() =>
            new HashCode(base.GetHashCode())
                .AddText(PatternKey)
                .AddText(Pattern)
                .Add(Line)
                .Add(Column)
                .Add(EndLine)
                .Add(EndColumn)
                .AddText(Message)
                .ToHashCode();

        /// <summary>
        /// Every text field compares by ordinal, case-sensitive rules, and the four position
        /// numbers must match exactly. This keeps equality in step with GetHashCode, which hashes
        /// the same seven values. Any field added here must also be added to both hash methods, or
        /// equal errors could hash apart.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other) => other is PatternError instance
            && PatternKey.OrdinalEquals(instance.PatternKey)
            && Pattern.OrdinalEquals(instance.Pattern)
            && Line == instance.Line
            && Column == instance.Column
            && EndLine == instance.EndLine
            && EndColumn == instance.EndColumn
            && Message.OrdinalEquals(instance.Message);

        /// <inheritdoc/>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer) => base.ComputeHash(computer)
            .Add(PatternKey)
            .Add(Pattern)
            .Add(Line)
            .Add(Column)
            .Add(EndLine)
            .Add(EndColumn)
            .Add(Message);
    }
}
