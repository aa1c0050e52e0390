/*
 * Error describing a missing file reference through a value, a file, a position span and a
 * message. Both serializers build it through the seven-argument constructor. The template fill
 * uses the message, file, begin line and value, while equality and both hash methods use all seven
 * fields, with only File compared ignoring case. Localization is turned on only when File holds
 * text.
 */
using AI.Common;
using Messages.DataContracts.Errors.Abstract;
using MessagePack;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts.Errors
{
    /// <summary>
    /// This is raised when an invalid file is not found. 
    /// </summary>
    [MessagePackObject]
    public sealed class FileNotFoundError : ErrorBase, System.IEquatable<ErrorBase>
    {
        /// <summary>
        /// Newtonsoft matches these parameters to JSON names, which here are the property names
        /// because none of them are renamed.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public FileNotFoundError(string value, string file, int beginLine, int endLine, int beginColumn, int endColumn, string message)
        {
            Value = value;
            File = file;
            BeginLine = beginLine;
            EndLine = endLine;
            BeginColumn = beginColumn;
            EndColumn = endColumn;
            Message = message;
        }

        [Key("value")]
        public string Value { get; }

        [Key("file")]
        public string File { get; set; }

        [Key("beginLine")]
        public int BeginLine { get; }

        [Key("endLine")]
        public int EndLine  { get; }

        [Key("beginColumn")]
        public int BeginColumn  { get; }

        [Key("endColumn")]
        public int EndColumn { get; }

        [Key("message")]
        public string Message { get; }

        [JsonIgnore]
        [IgnoreMember]
        public override bool HasContent => true;

        /// <summary>
        /// A null, empty or whitespace-only File keeps localization off, since {file} below would
        /// otherwise be filled with nothing.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public override bool UseLocalization => !string.IsNullOrWhiteSpace(File);

        /// <summary>
        /// Example: the template "{file}({beginLine}): {value} not found" with File "a.cs",
        /// BeginLine 12 and Value "X" gives "a.cs(12): X not found". End positions and columns stay
        /// out of the text, and Message is used in place of the originalErrorMessage argument.
        /// </summary>
        protected override string FormatErrorMessageInternal(string message, string originalErrorMessage)
        {
            return message
                .Replace("{message}", Message)
                .Replace("{file}", File)
                .Replace("{beginLine}", BeginLine.ToString())
                .Replace("{value}", Value);
        }

        public override int GetHashCode()
        {
            var hashCode = new HashCode(base.GetHashCode());
            hashCode = hashCode.AddText(Value);
            hashCode = hashCode.AddText(File, System.StringComparer.OrdinalIgnoreCase);
            hashCode = hashCode.Add(BeginLine);
            hashCode = hashCode.Add(EndLine);
            hashCode = hashCode.Add(BeginColumn);
            hashCode = hashCode.Add(EndColumn);
            return hashCode.AddText(Message);
        }

        bool System.IEquatable<ErrorBase>.Equals(ErrorBase other)
        {
            // The cheap integer comparisons run first, so most mismatches end before any string is
            // compared.
            return other is FileNotFoundError fileNotFoundError
                   && BeginLine == fileNotFoundError.BeginLine
                   && EndLine == fileNotFoundError.EndLine
                   && BeginColumn == fileNotFoundError.BeginColumn
                   && EndColumn == fileNotFoundError.EndColumn
                   && Value.OrdinalEquals(fileNotFoundError.Value)
                   && File.OrdinalIgnoreCaseEquals(fileNotFoundError.File)
                   && Message.OrdinalEquals(fileNotFoundError.Message);
        }

        public override HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            var baseComputer = base.ComputeHash(computer);
            baseComputer = baseComputer.Add(Value);
            baseComputer =  baseComputer.Add(File, true);
            baseComputer = baseComputer.Add(BeginLine);
            baseComputer = baseComputer.Add(EndLine);
            baseComputer = baseComputer.Add(BeginColumn);
            baseComputer = baseComputer.Add(EndColumn);
            return baseComputer.Add(Message);
        }
    }
}
