/*
 * Generates the next copy name for an object name by appending " (copy)", or the Russian word when
 * the culture is Russian. The index increases when the name already ends in such a suffix in
 * either language. Names that would exceed the maximum length are cut and marked with a tilde
 * before the suffix is added.
 */
using System.Text.RegularExpressions;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Utilities.Common
{
    public static class LocalizedObjectCopyText
    {
        const char LONG_NAME_POSTFIX_CHAR = '~';

        const int DEFAULT_NAME_MAX_LENGTH = 255;

        const string EN_OBJECT_COPY_TEXT = "copy";

        const string RU_OBJECT_COPY_TEXT = "копия";

        const string OBJECT_COPY_INDEX_PATTERN_GROUP_NAME = "index";

        private static readonly Regex ObjectCopyIndexRegex;

        private static readonly CultureInfo DefaultCulture;


        static LocalizedObjectCopyText()
        {
            DefaultCulture = new CultureInfo("en");

            string copyTextsMatcher = $"(?>{GetСaseInsensitiveRegexPattern(EN_OBJECT_COPY_TEXT)}|{GetСaseInsensitiveRegexPattern(RU_OBJECT_COPY_TEXT)})";
            // The pattern matches a suffix at the end of the name: whitespace, then a
            // parenthesized copy word in either language and any letter case. The word may be
            // followed by a number without leading zeros.
            ObjectCopyIndexRegex = new Regex($"\\s+\\(\\s*{copyTextsMatcher}(\\s+(?<{OBJECT_COPY_INDEX_PATTERN_GROUP_NAME}>[1-9][0-9]*))?\\s*\\)\\s*$", RegexOptions.Compiled);
        }


        public static string Create(string name, int maxLength = DEFAULT_NAME_MAX_LENGTH)
            => Create(DefaultCulture, name, maxLength);

        public static string Create(CultureInfo culture, string name, int maxLength = DEFAULT_NAME_MAX_LENGTH)
        {
            // Null, empty or whitespace-only names come back unchanged, with no suffix.
            if (string.IsNullOrWhiteSpace(name))
                return name;

            int index = 0;
            Match match = ObjectCopyIndexRegex.Match(name);
            // With no suffix the index stays 0 and gives " (copy)". A bare suffix becomes index 2,
            // and a numbered one its number plus one, so "a (copy 5)" becomes "a (copy 6)".
            if (match.Success)
            {
                name = name[0..match.Index];
                index = 2;

                if (match.Groups[OBJECT_COPY_INDEX_PATTERN_GROUP_NAME].Success)
                    index = int.Parse(match.Groups[OBJECT_COPY_INDEX_PATTERN_GROUP_NAME].Value) + 1;
            }

            string objectCopyPostfix = GetObjectCopyPostfixByCulture(culture, index);

            // With "abcdefghij", suffix " (copy)" and maxLength 15, the name is cut to "abcdefgh"
            // and the tilde replaces its last character: "abcdefg~ (copy)". If trimming removed
            // trailing spaces, the tilde is appended instead.
            if (name.Length + objectCopyPostfix.Length > maxLength)
            {
                name = name[..(maxLength - objectCopyPostfix.Length)];
                int prevNameLength = name.Length;
                name = name.Trim();

                if (name.Last() != LONG_NAME_POSTFIX_CHAR)
                    name = prevNameLength == name.Length ? $"{name[..^1]}{LONG_NAME_POSTFIX_CHAR}" : $"{name}{LONG_NAME_POSTFIX_CHAR}";
            }

            return name + objectCopyPostfix;
        }


        /// <summary>
        /// Only a Russian culture selects the Russian word; every other culture gets English.
        /// </summary>
        private static string GetObjectCopyPostfixByCulture(CultureInfo culture, int index)
        {
            if (culture.TwoLetterISOLanguageName.Equals("RU", StringComparison.OrdinalIgnoreCase))
                return GetObjectCopyPostfix(RU_OBJECT_COPY_TEXT, index);

            return GetObjectCopyPostfix(EN_OBJECT_COPY_TEXT, index);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static string GetObjectCopyPostfix(string copyText, int index)
        {
            if (index != 0)
                return $" ({copyText} {index})";

            return $" ({copyText})";
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static string GetСaseInsensitiveRegexPattern(string text) => string.Join(string.Empty, text.Select(x => (string)$"[{char.ToLower(x)}{char.ToUpper(x)}]"));
    }
}
