/*
 * Error that marks a span in custom rules text by its begin and end line and column. Values come
 * in through one constructor that both serializers use. The message template receives the original
 * message and the begin position. All four numbers take part in equality and in both hash methods.
 */
using AI.Common;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{                             
    /// <summary>
    /// This is raised when an syntactical error is reported by core antivirus.
    /// </summary>
    [MessagePackObject]
    public sealed class CustomRulesFormatError : ErrorBase, System.IEquatable<ErrorBase>
    {
        [JsonConstructor]
        [SerializationConstructor]
        public CustomRulesFormatError(int beginLine, int endLine, int beginColumn, int endColumn)
        {
            BeginLine = beginLine;
            EndLine = endLine;
            BeginColumn = beginColumn;
            EndColumn = endColumn;
        }

        /// <summary>
        /// MessagePack keys use lowercase names; with no JsonProperty attribute, JSON uses the
        /// property names, such as BeginLine.
        /// </summary>
        [Key("beginLine")]
        public int BeginLine { get; }

        [Key("endLine")]
        public int EndLine { get; }

        [Key("beginColumn")]
        public int BeginColumn { get; }

        [Key("endColumn")]
        public int EndColumn { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        [JsonIgnore]
        [IgnoreMember]
        public override bool UseLocalization => true;      

        /// <summary>
        /// Example: the template "{message} at {beginLine}:{beginColumn}" with original "bad
        /// token", BeginLine 3 and BeginColumn 7 gives "bad token at 3:7"; the end values are not
        /// substituted.
        /// </summary>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            return message
                .Replace("{message}", originalErrorMessage)
                .Replace("{beginLine}", BeginLine.ToString())
                .Replace("{beginColumn}", BeginColumn.ToString());
        }

        /// <summary>
        /// Fields go in the order BeginLine, EndLine, BeginColumn, EndColumn, matching ComputeHash
        /// below.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());            
            hashCode = hashCode.Add(BeginLine);
            hashCode = hashCode.Add(EndLine);
            hashCode = hashCode.Add(BeginColumn);
            return hashCode.Add(EndColumn);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // Two errors with the same start but a different end are not equal, because all four
            // positions must match.
            return other is CustomRulesFormatError customRulesFormatError
                   && BeginLine == customRulesFormatError.BeginLine
                   && EndLine == customRulesFormatError.EndLine
                   && BeginColumn == customRulesFormatError.BeginColumn
                   && EndColumn == customRulesFormatError.EndColumn;
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var baseComputer = base.ComputeHash(computer);
            baseComputer = baseComputer.Add(BeginLine);
            baseComputer = baseComputer.Add(EndLine);
            baseComputer = baseComputer.Add(BeginColumn);
            return baseComputer.Add(EndColumn);
        }
    }
}
