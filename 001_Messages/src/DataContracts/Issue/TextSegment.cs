/*
 * Locates a piece of code by file, text and begin/end position. ToString gives a form such as
 * a.cs:[3; 5]-[3; 12] foo().
 */
using MessagePack;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// A piece of source code: its file, its text and where it begins and ends. Two segments
    /// are equal when all of these are.
    /// </summary>
    [MessagePackObject]
    public class TextSegment
    {
        [Key("file")]
        public string File { get; set; }

        [Key("value")]
        public string Value { get; set; }

        [Key("beginLine")]
        public int BeginLine { get; set; }

        [Key("beginColumn")]
        public int BeginColumn { get; set; }

        [Key("endLine")]
        public int EndLine { get; set; }

        [Key("endColumn")]
        public int EndColumn { get; set; }

        public override string ToString()
        {
            return $"{File}:[{BeginLine}; {BeginColumn}]-[{EndLine}; {EndColumn}] {Value}";
        }

        public override bool Equals(object obj)
        {
            // Instances of different runtime classes are never equal, even with matching fields.
            // File and Value are compared ordinally.
            return obj is TextSegment other
                   && GetType() == other.GetType()
                   && File.OrdinalEquals(other.File)
                   && Value.OrdinalEquals(other.Value)
                   && BeginLine == other.BeginLine
                   && BeginColumn == other.BeginColumn
                   && EndLine == other.EndLine
                   && EndColumn == other.EndColumn;
        }

        /// <summary>
        /// Mixes the same six fields that Equals compares, so equal segments hash alike. The
        /// properties are settable, so a segment should not be changed while it is a key in a hash
        /// set or dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode(-1519036418);
            hash = hash.AddText(File);
            hash = hash.AddText(Value);
            hash = hash.Add(BeginLine).Add(BeginColumn).Add(EndLine).Add(EndColumn);
            return (int)hash;
        }
    }
}
