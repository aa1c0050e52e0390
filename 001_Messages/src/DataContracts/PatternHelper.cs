/*
 * Matches a pattern to a selected language by intersecting its language flags with those
 * GetAvailableLanguages allows; one shared bit is enough.
 */
using Messages.DataContracts;
using Messages.DataContracts.PmTaint;
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts
{
	public class PatternHelper
	{
		public static bool CheckPatternForLanguage(ProgrammingLanguages patternLanguages, ProgrammingLanguage selectedLanguage)
        {
            var compatibleLanguages = LanguageExtensions.GetAvailableLanguages(selectedLanguage);
            return (patternLanguages & compatibleLanguages) != 0;
        }
	}
}
