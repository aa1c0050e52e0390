/*
 * Chooses the language groups and the scan app type used for SAST rules, building on
 * PmTaintSastRuleExtensions and enum extension methods.
 */
using System.Collections.Generic;
using System.Linq;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using AI.Domain.ScanSettings.Enums;

namespace Messages.Extensions
{
    public static class SastRuleExtensions
    {
        public static IReadOnlyCollection<ProgrammingLanguageGroup> GetAvailableLanguageGroupsWithSastRules(
            ProgrammingLanguageGroup languageGroup)
        {
            var availableGroups = PmTaintSastRuleExtensions.GetAvailableLanguageGroupsWithSastRules(languageGroup);
            if (languageGroup.IsUsedMainNonTaintLanguage())
            {
                // Union puts languageGroup first and drops it from later positions if the PmTaint
                // list already holds it.
                return new[] { languageGroup }.Union(availableGroups).ToArray();
            }

            return availableGroups;
        }

        public static ScanAppType GetScanAppTypeForSastRule(ProgrammingLanguageGroup languageGroup)
        {
            // JavaScript goes to PmTaint instead of whatever ToScanAppType would return.
            if (languageGroup == ProgrammingLanguageGroup.JavaScript)
            {
                return ScanAppType.PmTaint;
            }

            return languageGroup.ToScanAppType();
        }
    }
}
