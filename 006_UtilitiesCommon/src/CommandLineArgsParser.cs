/*
 * Turns command-line input, either a sequence of tokens or one string, into an ArgValueCollection
 * of name/value pairs. Every name must start with a dash; a following item that does not start
 * with a dash becomes its value, otherwise the argument has none. TryGetArgs wraps the string form
 * and reports any exception as false.
 */
using System;
using System.Collections.Generic;
using Utilities.Common;

namespace Utilities.Common
{
    public static class CommandLineArgsParser
    {
        public static ArgValueCollection GetArgs(IEnumerable<string> source)
        {
            List<ArgValue> values = new();

            using (IEnumerator<string> enumerator = source.GetEnumerator())
            {
                string current = null;

                // current holds a token that was read ahead as a possible value but turned out to
                // be the next name. The loop reuses it instead of calling MoveNext again.
                while (current != null || enumerator.MoveNext())
                {
                    string name = current ?? enumerator.Current.Trim();
                    current = null;

                    // A token that trims to empty fails on name[0] with IndexOutOfRangeException
                    // before this check.
                    if (name[0] != '-')
                        throw new ArgumentException($"Invalid format for parameter \"{name}\".", nameof(source));


                    string value = null;

                    if (enumerator.MoveNext())
                    {
                        current = enumerator.Current.Trim();

                        // An empty token is consumed here as a value so it is not parsed as a
                        // name; ArgValue then records no value.
                        if (current.Length == 0 || current[0] != '-')
                        {
                            value = current;
                            current = null;
                        }
                    }

                    values.Add(new ArgValue(name, value));
                }
            }

            return new ArgValueCollection(values);
        }

        public static ArgValueCollection GetArgs(string source)
        {
            List<ArgValue> values = new();

            string text = source?.Trim();
            if (string.IsNullOrEmpty(text))
                return new ArgValueCollection(values);

            for (int index = 0; index < text.Length;)
            {
                int subStart = index;
                // A token that does not start with a dash is scanned to its end only so it can be
                // named in the exception message.
                if (text[index] != '-')
                {
                    while (index < text.Length && !char.IsWhiteSpace(text[index]))
                        index++;

                    throw new ArgumentException($"Invalid format for parameter \"{text[subStart..index]}\".", nameof(source));
                }


                while (index < text.Length && !char.IsWhiteSpace(text[index]))
                    index++;

                string name = text[subStart..index];

                while (index < text.Length && char.IsWhiteSpace(text[index]))
                    index++;


                string value = null;

                if (index != text.Length && text[index] != '-')
                {
                    subStart = index;

                    char quoteChar = '\0';
                    if (text[index] == '\'')
                        quoteChar = '\'';
                    else if (text[index] == '\"')
                        quoteChar = '\"';

                    // A quoted value runs to the matching closing quote and keeps both quotes,
                    // which ArgValue strips later. An unclosed quote takes the rest of the text.
                    if (quoteChar > '\0')
                    {
                        index++;

                        while (index < text.Length && text[index] != quoteChar)
                            index++;

                        if (index != text.Length && text[index] == quoteChar)
                            index++;
                    }
                    else
                    {
                        // An unquoted value runs up to the next dash anywhere, even inside a word.
                        // "-p hello world -q" gives p = "hello world" and q with no value, while
                        // "-p a-b" splits into p = "a" and b.
                        while (index < text.Length && text[index] != '-')
                            index++;
                    }

                    value = text[subStart..index].TrimEnd();

                    while (index < text.Length && char.IsWhiteSpace(text[index]))
                        index++;
                }

                values.Add(new ArgValue(name, value));
            }

            return new ArgValueCollection(values);
        }

        /// <summary>
        /// Internal. Do not use!
        /// </summary>
        public static bool TryGetArgs(string source, out ArgValueCollection args)
        {
            // On any exception args stays null and false is returned.
            args = null;

            bool result = false;

            try
            {
                args = GetArgs(source);
                result = true;
            }
            catch (Exception)
            {
                //igonored
            }

            return result;
        }
    }
}
