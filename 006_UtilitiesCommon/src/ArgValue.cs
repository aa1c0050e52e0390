/*
 * Holds one parsed command-line argument: its dash prefix, its name and an optional value with one
 * pair of matching surrounding quotes removed. ToString rebuilds the argument text, restoring the
 * dashes and the original quote character.
 */
using System;

namespace Utilities.Common
{
    public sealed class ArgValue
    {
        private readonly char _quoteChar = '\0';
        private readonly bool _useQuotes;

        private readonly string _prefix;


        public ArgValue(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Argument name can't be empty", nameof(name));

            if (name[0] != '-')
                throw new ArgumentException("Argument name must be started with '-' charecter.", nameof(name));


            int namePos = 0;
            // Counts leading dashes but never moves past the last character. So "--x" gives prefix
            // "--" and name "x", while "-" alone gives an empty prefix and name "-".
            while (name[namePos] == '-' && namePos != name.Length - 1)
                namePos++;

            if (namePos == name.Length)
                throw new ArgumentException($"Invalid argument name \"{name}\".", nameof(name));


            _prefix = namePos > 0 ? name[..namePos] : string.Empty;

            Name = name[namePos..name.Length];

            if (!string.IsNullOrEmpty(value))
            {
                // Quotes are stripped only when the same quote character both opens and closes a
                // value longer than one character. A lone quote or mixed quotes are kept as typed.
                if (value[0] == '"' && value.Length > 1 && value[^1] == '"')
                {
                    _quoteChar = '\"';
                    Value = value[1..^1];
                }
                else if (value[0] == '\'' && value.Length > 1 && value[^1] == '\'')
                {
                    _quoteChar = '\'';
                    Value = value[1..^1];
                }
                else
                {
                    Value = value;
                }

                _useQuotes = _quoteChar > '\0';
            }
        }

        public ArgValue(string name)
            : this(name, null)
        {
        }

        public string Name { get; }

        public string FullName => _prefix + Name;

        public string Value { get; }

        public override string ToString() => _prefix + Name + (!string.IsNullOrEmpty(Value) ? " " + (_useQuotes ? $"{_quoteChar}{Value}{_quoteChar}" : Value) : string.Empty);
    }
}
