using System;
using System.Collections.Generic;
using System.Linq;
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;
using LanguageExtensions = Messages.DataContracts.Enums.Extensions.LanguageExtensions;

namespace Messages.Extensions;

public static partial class PmTaintSastRuleExtensions
{
	/// <summary>
	/// The groups whose SAST rules PmTaint applies to a project of the given group: the groups of
	/// the languages offered with the group's languages (SQL, HTML and JavaScript come with every
	/// language but SQL), without the groups whose rules MainCore handles.
	/// </summary>
	public static IReadOnlyCollection<LegacyProgrammingLanguageGroup> GetAvailableLanguageGroupsWithSastRules(LegacyProgrammingLanguageGroup languageGroup)
	{
		if (languageGroup == LegacyProgrammingLanguageGroup.None) { return Array.Empty<LegacyProgrammingLanguageGroup>(); }

		var languages = languageGroup.ToProgrammingLanguagesCollection()
		                             .Aggregate(ProgrammingLanguages.None, (current, language) => current | LanguageExtensions.GetAvailableLanguages(language));

		return languages.ToLegacyProgrammingLanguageGroups().Where(x => x.IsUsedSastRuleTaintLanguage()).ToArray();
	}

	/// <summary>
	/// The same for a normalized group; CSharp and VB are the groups of MainCore here.
	/// </summary>
	public static IReadOnlyCollection<ProgrammingLanguageGroup> GetAvailableLanguageGroupsWithSastRules(ProgrammingLanguageGroup languageGroup)
	{
		if (languageGroup == ProgrammingLanguageGroup.None) { return Array.Empty<ProgrammingLanguageGroup>(); }

		var languages = languageGroup.ToProgrammingLanguages()
		                             .Aggregate(ProgrammingLanguages.None, (current, language) => current | LanguageExtensions.GetAvailableLanguages(language));

		return languages.ToProgrammingLanguages()
		                .Select(LanguageGroupExtensions.ToProgrammingLanguageGroup)
		                .Where(x => x is not (ProgrammingLanguageGroup.CSharp or ProgrammingLanguageGroup.VB))
		                .Distinct()
		                .ToArray();
	}
}
