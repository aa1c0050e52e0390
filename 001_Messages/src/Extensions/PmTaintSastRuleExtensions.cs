using AI.Domain.ScanSettings.Enums;

using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;

using Newtonsoft.Json;
using System;

namespace Messages.Extensions;

public static partial class PmTaintSastRuleExtensions
{
	public static IReadOnlyDictionary<LegacyProgrammingLanguageGroup, string> GetRulesByLanguage(LegacyProgrammingLanguageGroup languageGroup, string allRules)
	{
		// Empty or whitespace input returns null, not an empty dictionary.
		if (string.IsNullOrWhiteSpace(allRules)) { return default; }

		var ruleDictionary = JsonConvert.DeserializeObject<IDictionary<LegacyProgrammingLanguageGroup, string>>(allRules);

		// An empty JSON object also returns null, so callers see the same result as for missing
		// input.
		if (ruleDictionary == null || !ruleDictionary.Any()) { return default; }

		var languages = GetAvailableLanguageGroupsWithSastRules(languageGroup);

		// Keeps only the rule entries whose language is in the groups available for the given
		// language group.
		return ruleDictionary.Where(x => languages.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
	}

	public static bool Validate(string allRules)
	{
		try
		{
			// Any parse error, a null result or an unknown enum key makes validation fail via the
			// catch. An empty object passes because All is true on an empty set.
			return JsonConvert.DeserializeObject<IDictionary<LegacyProgrammingLanguageGroup, string>>(allRules)!
			                  .All(x => x.Key.IsUsedSastRuleTaintLanguage());
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Определяет, обрабатываются ли SAST-правила ядром MainCore
	/// </summary>
	public static bool CanHandleSastRulesByMainCore(this ScanAppType scanAppType)
	{
		return scanAppType == ScanAppType.CSharpWinOnly;
	}

	/// <summary>Является ли язык программирования одним из языков, которые могут быть обработаны PmTaint с текущими настройками</summary>
	/// <returns>True, если используется анализатор PmTaint, иначе — false (если SAST-правила обрабатываются другими ядрами) </returns>
	private static bool IsUsedSastRuleTaintLanguage(this LegacyProgrammingLanguageGroup languageGroup)
	{
		// C# and VB.NET rules belong to MainCore, so they are rejected as taint rules.
		return !languageGroup.CanHandleSastRulesByMainCore();
	}

	/// <summary>Является ли язык программирования одним из языков, которые обрабатываются сканером ядра MainCore</summary>
	private static bool CanHandleSastRulesByMainCore(
		this LegacyProgrammingLanguageGroup language
		)
	{
		return language is LegacyProgrammingLanguageGroup.CSharp or LegacyProgrammingLanguageGroup.VbNet;
	}
}
