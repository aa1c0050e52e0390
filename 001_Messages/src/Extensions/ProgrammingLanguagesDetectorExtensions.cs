/*
 * Builds lookup tables fluently: each call adds one key with its set of values and returns the
 * same dictionary so calls can be chained.
 */
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using System;

namespace Messages.Extensions;

internal static class ProgrammingLanguagesDetectorExtensions
{
	public static Dictionary<ProgrammingLanguages, HashSet<string>> AddRatingConfig(
		this Dictionary<ProgrammingLanguages, HashSet<string>> dict
		, ProgrammingLanguages language
		, params string[] extensions
		)
	{
		// Extensions compare ignoring case, so ".CS" and ".cs" become one entry, and Add throws if
		// the language is already present.
		dict.Add(language, new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase));

		return dict;
	}

	public static Dictionary<ScanAppType, HashSet<ProgrammingLanguage>> AddCoreConfig(
		this Dictionary<ScanAppType, HashSet<ProgrammingLanguage>> dict
		, ScanAppType appType
		, params ProgrammingLanguage[] languages
		)
	{
		dict.Add(appType, new HashSet<ProgrammingLanguage>(languages));

		return dict;
	}
}
