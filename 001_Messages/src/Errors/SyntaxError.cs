/*
 * Serializable syntax error report that pins a message to a file position range, optionally with
 * actual and expected values. The short constructor produces an empty range at the start point,
 * while the long one sets the range explicitly. Equality, GetHashCode and ComputeHash all cover
 * the same eight values, with File compared ignoring letter case.
 */
using System;
using AI.Common;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.Errors
{
    [MessagePackObject]
    public sealed class SyntaxError : ErrorBase, IEquatable<ErrorBase>
    {
        /// <summary>
        /// Constructor used by both serializers; they then set EndLine and EndColumn from the
        /// written values.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public SyntaxError(string file, int line, int column, string actualValue, string expectedValue, string message)
            : this(file, line, column, line, column, actualValue, expectedValue, message)
        {
        }

        public SyntaxError(string file, int line, int column, int endLine, int endColumn, string actualValue, string expectedValue, string message)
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

        /// <summary>
        /// File and the end position have setters so they can change after construction; Line,
        /// Column and the text members are read-only.
        /// </summary>
        [Key("file")]
        public string File { get; set; }

        [Key("line")]
        public int Line { get; }

        [Key("column")]
        public int Column { get; }

        // If it exists.
        [Key("actualValue")]
        public string ActualValue { get; }

        // If it exists.
        [Key("expectedValue")]
        public string ExpectedValue { get; }

        [Key("message")]
        public string Message { get; }

        [Key("endLine")]
        public int EndLine { get; set; }

        [Key("endColumn")]
        public int EndColumn { get; set; }

        [IgnoreMember]
        [JsonIgnore]
        public override bool HasContent => true;

        /// <summary>
        /// True only when both values hold non-whitespace text; a single blank value hides the
        /// extra detail.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public bool CanShowMoreInfo => !String.IsNullOrWhiteSpace(ActualValue) && !String.IsNullOrWhiteSpace(ExpectedValue);

        public override int GetHashCode()
        {
            var hash = new HashCode(base.GetHashCode());
            // File hashes ignoring case to match the case-insensitive File comparison in Equals,
            // e.g. "A.cs" and "a.cs" give equal errors and equal hashes.
            hash = hash.AddText(File, StringComparer.OrdinalIgnoreCase);
            hash = hash.Add(Line);
            hash = hash.Add(Column);
            hash = hash.Add(EndLine);
            hash = hash.Add(EndColumn);
            hash = hash.AddText(ActualValue); // No cast needed.
            hash = hash.AddText(ExpectedValue); // No cast needed.
            hash = hash.AddText(Message); // No cast needed.
            return hash; // No cast needed.
        }

        /// <summary>
        /// Explicit implementation, reached only through an IEquatable&lt;ErrorBase&gt; reference.
        /// The integer positions are checked first and the strings after, with only File ignoring
        /// case.
        /// </summary>
        bool IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            return other is SyntaxError error
                   && Line.Equals(error.Line)
                   && Column.Equals(error.Column)
                   && EndLine.Equals(error.EndLine)
                   && EndColumn.Equals(error.EndColumn)
                   && File.OrdinalIgnoreCaseEquals(error.File)
                   && ActualValue.OrdinalEquals(error.ActualValue)
                   && ExpectedValue.OrdinalEquals(error.ExpectedValue)
                   && Message.OrdinalEquals(error.Message);
        }

        /// <summary>
        /// Feeds the base state, then every member in the same order as GetHashCode; the three
        /// free-text values are added with ignoreCase false.
        /// </summary>
        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var tempComputer = base.ComputeHash(computer);
            tempComputer = tempComputer.Add(File);
            tempComputer = tempComputer.Add(Line);
            tempComputer = tempComputer.Add(Column);
            tempComputer = tempComputer.Add(EndLine);
            tempComputer = tempComputer.Add(EndColumn);
            tempComputer = tempComputer.Add(ActualValue, ignoreCase: false);
            tempComputer = tempComputer.Add(ExpectedValue, ignoreCase: false);
            tempComputer = tempComputer.Add(Message, ignoreCase: false);
            return tempComputer;
        }
    }
}
