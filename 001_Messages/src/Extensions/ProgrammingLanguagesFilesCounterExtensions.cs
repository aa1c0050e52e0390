/*
 * Fluent helper for filling a language-to-file-extensions table.
 */
using Messages.DataContracts.PmTaint;
using System;
using System.Collections.Generic;

namespace Messages.Extensions
{
    internal static class ProgrammingLanguagesFilesCounterExtensions
    {
        /// <summary>
        /// Stores extensions as a case-insensitive set and returns the same dictionary for
        /// chaining; adding a language twice throws ArgumentException.
        /// </summary>
        public static Dictionary<ProgrammingLanguage, HashSet<string>> AddRatingConfig(
            this Dictionary<ProgrammingLanguage, HashSet<string>> dict, ProgrammingLanguage language, params string[] extensions)
        {
            dict.Add(language, new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase));
            return dict;
        }
    }
}
