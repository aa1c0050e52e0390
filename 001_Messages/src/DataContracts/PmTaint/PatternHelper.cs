/*
 * Tests whether a pattern's language flags share any bit with the flags GetAvailableLanguages
 * returns for the selected language; any overlap counts as a match.
 */
using Messages.DataContracts.Enums.Extensions;

namespace Messages.DataContracts.PmTaint
{
    public class PatternHelper
    {
        public static bool CheckPatternForLanguage(ProgrammingLanguages patternLanguages, ProgrammingLanguage selectedLanguage)
        {
            var languageFlag = Enums.Extensions.LanguageExtensions.GetAvailableLanguages(selectedLanguage);
            var res = patternLanguages & languageFlag;
            return res != 0;
        }
    }
}
