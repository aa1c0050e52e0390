/*
 * Translates between the program's language representations: the ProgrammingLanguages flag set,
 * single ProgrammingLanguage values, legacy language groups, normalized language groups,
 * ScanAppType flags and PmTaint language flags. The conversions read static lookup tables that are
 * built when the class is first used and are not written by any code here. Many paths chain. A
 * flag set is split into single languages, each language is mapped to a legacy group, and each
 * group to a ScanAppType that is ORed into one result. Values missing from a table fall back to a
 * None entry or to the enum's zero value rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using ProgrammingLanguage = Messages.DataContracts.PmTaint.ProgrammingLanguage;
using ProgrammingLanguages = Messages.DataContracts.ScanSettings.ProgrammingLanguages;

namespace Messages.DataContracts.Enums.Extensions;

public static class LanguageExtensions
{
	/// <summary>
	/// Maps each single ProgrammingLanguages flag to the matching ProgrammingLanguage value;
	/// ToProgrammingLanguages(ProgrammingLanguages) uses it when splitting a flag set. A member
	/// that is not listed here becomes default(ProgrammingLanguage) through GetValueOrDefault.
	/// </summary>
	private static readonly Dictionary<ProgrammingLanguages, ProgrammingLanguage> _langsToLangMapping = new()
	{
		[ProgrammingLanguages.None] = ProgrammingLanguage.None,
		[ProgrammingLanguages.DotNet] = ProgrammingLanguage.DotNet,
		[ProgrammingLanguages.Php] = ProgrammingLanguage.Php,
		[ProgrammingLanguages.Java] = ProgrammingLanguage.Java,
		[ProgrammingLanguages.Html] = ProgrammingLanguage.Html,
		[ProgrammingLanguages.JavaScript] = ProgrammingLanguage.JavaScript,
		[ProgrammingLanguages.SandBox] = ProgrammingLanguage.SandBox,
		[ProgrammingLanguages.Binary] = ProgrammingLanguage.Binary,
		[ProgrammingLanguages.PlSql] = ProgrammingLanguage.PlSql,
		[ProgrammingLanguages.TSql] = ProgrammingLanguage.TSql,
		[ProgrammingLanguages.MySql] = ProgrammingLanguage.MySql,
		[ProgrammingLanguages.Aspx] = ProgrammingLanguage.Aspx,
		[ProgrammingLanguages.C] = ProgrammingLanguage.C,
		[ProgrammingLanguages.CPlusPlus] = ProgrammingLanguage.CPlusPlus,
		[ProgrammingLanguages.ObjectiveC] = ProgrammingLanguage.ObjectiveC,
		[ProgrammingLanguages.Swift] = ProgrammingLanguage.Swift,
		[ProgrammingLanguages.Python] = ProgrammingLanguage.Python,
		[ProgrammingLanguages.Ruby] = ProgrammingLanguage.Ruby,
		[ProgrammingLanguages.Solidity] = ProgrammingLanguage.Solidity,
		[ProgrammingLanguages.CSharpWinOnly] = ProgrammingLanguage.CSharpWinOnly,
		[ProgrammingLanguages.CSharpCrossPlatform] = ProgrammingLanguage.CSharpCrossPlatform,
		[ProgrammingLanguages.Go] = ProgrammingLanguage.Go,
		[ProgrammingLanguages.Kotlin] = ProgrammingLanguage.Kotlin,
		[ProgrammingLanguages.TypeScript] = ProgrammingLanguage.TypeScript
	};

	/// <summary>
	/// Builds flag sets from single languages. ProgrammingLanguage.All has no flag of its own and
	/// maps to ProgrammingLanguages.None here, so the single-value ToProgrammingLanguages overload
	/// adds nothing for All; only the array overload expands All into every flag.
	/// </summary>
	private static readonly Dictionary<ProgrammingLanguage, ProgrammingLanguages> _langToLangsMapping = new()
	{
		[ProgrammingLanguage.None] = ProgrammingLanguages.None,
		[ProgrammingLanguage.DotNet] = ProgrammingLanguages.DotNet,
		[ProgrammingLanguage.Php] = ProgrammingLanguages.Php,
		[ProgrammingLanguage.Java] = ProgrammingLanguages.Java,
		[ProgrammingLanguage.Html] = ProgrammingLanguages.Html,
		[ProgrammingLanguage.JavaScript] = ProgrammingLanguages.JavaScript,
		[ProgrammingLanguage.All] = ProgrammingLanguages.None, // Treat All as None
		[ProgrammingLanguage.SandBox] = ProgrammingLanguages.SandBox,
		[ProgrammingLanguage.Binary] = ProgrammingLanguages.Binary,
		[ProgrammingLanguage.PlSql] = ProgrammingLanguages.PlSql,
		[ProgrammingLanguage.TSql] = ProgrammingLanguages.TSql,
		[ProgrammingLanguage.MySql] = ProgrammingLanguages.MySql,
		[ProgrammingLanguage.Aspx] = ProgrammingLanguages.Aspx,
		[ProgrammingLanguage.C] = ProgrammingLanguages.C,
		[ProgrammingLanguage.CPlusPlus] = ProgrammingLanguages.CPlusPlus,
		[ProgrammingLanguage.ObjectiveC] = ProgrammingLanguages.ObjectiveC,
		[ProgrammingLanguage.Swift] = ProgrammingLanguages.Swift,
		[ProgrammingLanguage.Python] = ProgrammingLanguages.Python,
		[ProgrammingLanguage.Ruby] = ProgrammingLanguages.Ruby,
		[ProgrammingLanguage.CSharpWinOnly] = ProgrammingLanguages.CSharpWinOnly,
		[ProgrammingLanguage.CSharpCrossPlatform] = ProgrammingLanguages.CSharpCrossPlatform,
		[ProgrammingLanguage.Go] = ProgrammingLanguages.Go,
		[ProgrammingLanguage.Kotlin] = ProgrammingLanguages.Kotlin,
		[ProgrammingLanguage.TypeScript] = ProgrammingLanguages.TypeScript,
		[ProgrammingLanguage.Solidity] = ProgrammingLanguages.Solidity
	};

	#region New

	/// <summary>
	/// Union of the three SQL dialect flags. GetPatternLanguages and GetAvailableLanguages add the
	/// whole set whenever one dialect is involved, so TSql alone becomes PlSql | TSql | MySql. The
	/// field is public and not readonly, so an assignment from elsewhere changes both methods.
	/// </summary>
	public static ProgrammingLanguages SqlLanguages =
		ProgrammingLanguages.PlSql | ProgrammingLanguages.TSql | ProgrammingLanguages.MySql;

	/// <summary>
	/// Expands a legacy group into the single languages it covers, and a group may cover several:
	/// JavaScript covers JavaScript and TypeScript, CPlusPlus covers C++ and C, and SQL covers all
	/// three dialects. The None entry is the fallback read by ToProgrammingLanguagesCollection, so
	/// it must stay present or that fallback would throw KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<LegacyProgrammingLanguageGroup, ProgrammingLanguage[]>
		_legacyLangGroupToLangMapping = new()
		{
			[LegacyProgrammingLanguageGroup.None] = [ProgrammingLanguage.None],
			[LegacyProgrammingLanguageGroup.Java] = [ProgrammingLanguage.Java],
			[LegacyProgrammingLanguageGroup.JsaNet] = [ProgrammingLanguage.CSharpWinOnly],
			[LegacyProgrammingLanguageGroup.JsaNetMulti] = [ProgrammingLanguage.CSharpCrossPlatform],
			[LegacyProgrammingLanguageGroup.PHP] = [ProgrammingLanguage.Php],
			[LegacyProgrammingLanguageGroup.JavaScript] = [ProgrammingLanguage.JavaScript, ProgrammingLanguage.TypeScript],
			[LegacyProgrammingLanguageGroup.Python] = [ProgrammingLanguage.Python],
			[LegacyProgrammingLanguageGroup.Ruby] = [ProgrammingLanguage.Ruby],
			[LegacyProgrammingLanguageGroup.ObjectiveC] = [ProgrammingLanguage.ObjectiveC],
			[LegacyProgrammingLanguageGroup.Swift] = [ProgrammingLanguage.Swift],
			[LegacyProgrammingLanguageGroup.CPlusPlus] = [ProgrammingLanguage.CPlusPlus, ProgrammingLanguage.C],
			[LegacyProgrammingLanguageGroup.SQL] = [
				ProgrammingLanguage.PlSql, ProgrammingLanguage.MySql, ProgrammingLanguage.TSql
			],
			[LegacyProgrammingLanguageGroup.Go] = [ProgrammingLanguage.Go],
			[LegacyProgrammingLanguageGroup.Kotlin] = [ProgrammingLanguage.Kotlin],
			[LegacyProgrammingLanguageGroup.Solidity] = [ProgrammingLanguage.Solidity]
		};

	/// <summary>
	/// Collapses each single language into one legacy group. DotNet, CSharpWinOnly and Aspx all
	/// become JsaNet, and Html joins the JavaScript group. This is not the exact inverse of
	/// _legacyLangGroupToLangMapping, because the groups that Html, DotNet and Aspx map to do not
	/// list them when expanded. ProgrammingLanguage.All is absent and falls back to the None entry.
	/// </summary>
	private static readonly Dictionary<ProgrammingLanguage, LegacyProgrammingLanguageGroup>
		_langToLegacyLangGroupMapping = new()
		{
			[ProgrammingLanguage.None] = LegacyProgrammingLanguageGroup.None,
			[ProgrammingLanguage.Java] = LegacyProgrammingLanguageGroup.Java,
			[ProgrammingLanguage.DotNet] = LegacyProgrammingLanguageGroup.JsaNet,
			[ProgrammingLanguage.CSharpWinOnly] = LegacyProgrammingLanguageGroup.JsaNet,
			[ProgrammingLanguage.Aspx] = LegacyProgrammingLanguageGroup.JsaNet,
			[ProgrammingLanguage.CSharpCrossPlatform] = LegacyProgrammingLanguageGroup.JsaNetMulti,
			[ProgrammingLanguage.Php] = LegacyProgrammingLanguageGroup.PHP,
			[ProgrammingLanguage.JavaScript] = LegacyProgrammingLanguageGroup.JavaScript,
			[ProgrammingLanguage.TypeScript] = LegacyProgrammingLanguageGroup.JavaScript,
			[ProgrammingLanguage.Html] = LegacyProgrammingLanguageGroup.JavaScript,
			[ProgrammingLanguage.Python] = LegacyProgrammingLanguageGroup.Python,
			[ProgrammingLanguage.Ruby] = LegacyProgrammingLanguageGroup.Ruby,
			[ProgrammingLanguage.Solidity] = LegacyProgrammingLanguageGroup.Solidity,
			[ProgrammingLanguage.ObjectiveC] = LegacyProgrammingLanguageGroup.ObjectiveC,
			[ProgrammingLanguage.Swift] = LegacyProgrammingLanguageGroup.Swift,
			[ProgrammingLanguage.C] = LegacyProgrammingLanguageGroup.CPlusPlus,
			[ProgrammingLanguage.CPlusPlus] = LegacyProgrammingLanguageGroup.CPlusPlus,
			[ProgrammingLanguage.MySql] = LegacyProgrammingLanguageGroup.SQL,
			[ProgrammingLanguage.TSql] = LegacyProgrammingLanguageGroup.SQL,
			[ProgrammingLanguage.PlSql] = LegacyProgrammingLanguageGroup.SQL,
			[ProgrammingLanguage.Go] = LegacyProgrammingLanguageGroup.Go,
			[ProgrammingLanguage.Kotlin] = LegacyProgrammingLanguageGroup.Kotlin
		};

	/// <summary>
	/// Chooses the ScanAppType for each legacy group. Solidity maps to Pygrep, while Swift,
	/// ObjectiveC, CPlusPlus, SQL and Kotlin all share PmTaint, and JsaNet and JsaNetMulti both
	/// give JsaNet. There is no None entry, so ToScanAppType on LegacyProgrammingLanguageGroup.None
	/// yields ScanAppType.None through its fallback.
	/// </summary>
	private static readonly Dictionary<LegacyProgrammingLanguageGroup, ScanAppType>
		_legacyLangGroupToScanAppTypeMapping = new()
		{
			[LegacyProgrammingLanguageGroup.PHP] = ScanAppType.PHP,
			[LegacyProgrammingLanguageGroup.Java] = ScanAppType.Java,
			[LegacyProgrammingLanguageGroup.JsaNet] = ScanAppType.JsaNet,
			[LegacyProgrammingLanguageGroup.JsaNetMulti] = ScanAppType.JsaNet,
			[LegacyProgrammingLanguageGroup.JavaScript] = ScanAppType.JavaScript,
			[LegacyProgrammingLanguageGroup.Python] = ScanAppType.Python,
			[LegacyProgrammingLanguageGroup.Ruby] = ScanAppType.Ruby,
			[LegacyProgrammingLanguageGroup.Go] = ScanAppType.Go,
			[LegacyProgrammingLanguageGroup.Solidity] = ScanAppType.Pygrep,
			[LegacyProgrammingLanguageGroup.Swift] = ScanAppType.PmTaint,
			[LegacyProgrammingLanguageGroup.ObjectiveC] = ScanAppType.PmTaint,
			[LegacyProgrammingLanguageGroup.CPlusPlus] = ScanAppType.PmTaint,
			[LegacyProgrammingLanguageGroup.SQL] = ScanAppType.PmTaint,
			[LegacyProgrammingLanguageGroup.Kotlin] = ScanAppType.PmTaint
		};

	/// <summary>
	/// Direct language-to-ScanAppType table for ToScanAppType(ProgrammingLanguage). Every entry
	/// matches going through _langToLegacyLangGroupMapping and then
	/// _legacyLangGroupToScanAppTypeMapping (Html gives JavaScript, C gives PmTaint). Both paths
	/// must be edited together to keep agreeing. None and All are absent and give ScanAppType.None.
	/// </summary>
	private static readonly Dictionary<ProgrammingLanguage, ScanAppType> _langToScanAppTypeMapping = new()
	{
		[ProgrammingLanguage.Php] = ScanAppType.PHP,
		[ProgrammingLanguage.Java] = ScanAppType.Java,
		[ProgrammingLanguage.CSharpWinOnly] = ScanAppType.JsaNet,
		[ProgrammingLanguage.Aspx] = ScanAppType.JsaNet,
		[ProgrammingLanguage.DotNet] = ScanAppType.JsaNet,
		[ProgrammingLanguage.CSharpCrossPlatform] = ScanAppType.JsaNet,
		[ProgrammingLanguage.JavaScript] = ScanAppType.JavaScript,
		[ProgrammingLanguage.TypeScript] = ScanAppType.JavaScript,
		[ProgrammingLanguage.Html] = ScanAppType.JavaScript,
		[ProgrammingLanguage.Python] = ScanAppType.Python,
		[ProgrammingLanguage.Ruby] = ScanAppType.Ruby,
		[ProgrammingLanguage.Solidity] = ScanAppType.Pygrep,
		[ProgrammingLanguage.Go] = ScanAppType.Go,
		[ProgrammingLanguage.Swift] = ScanAppType.PmTaint,
		[ProgrammingLanguage.ObjectiveC] = ScanAppType.PmTaint,
		[ProgrammingLanguage.C] = ScanAppType.PmTaint,
		[ProgrammingLanguage.CPlusPlus] = ScanAppType.PmTaint,
		[ProgrammingLanguage.PlSql] = ScanAppType.PmTaint,
		[ProgrammingLanguage.TSql] = ScanAppType.PmTaint,
		[ProgrammingLanguage.MySql] = ScanAppType.PmTaint,
		[ProgrammingLanguage.Kotlin] = ScanAppType.PmTaint
	};

	/// <summary>
	/// Legacy groups for which SupportsDependenciesDownloading returns true; any other group, None
	/// included, gets false. It holds the same eight groups that IsNonTaintLanguage treats as
	/// non-taint.
	/// </summary>
	private static readonly HashSet<LegacyProgrammingLanguageGroup> _languageGroupsThatSupportsDepsDownload =
	[
		LegacyProgrammingLanguageGroup.JsaNet,
		LegacyProgrammingLanguageGroup.JsaNetMulti,
		LegacyProgrammingLanguageGroup.JavaScript,
		LegacyProgrammingLanguageGroup.Java,
		LegacyProgrammingLanguageGroup.Go,
		LegacyProgrammingLanguageGroup.PHP,
		LegacyProgrammingLanguageGroup.Python,
		LegacyProgrammingLanguageGroup.Ruby
	];

	/// <summary>
	/// Normalizes legacy groups into ProgrammingLanguageGroup. The only merge is JsaNetMulti into
	/// JsaNet, so the cross-platform and Windows-only .NET groups can no longer be told apart after
	/// this step.
	/// </summary>
	private static readonly Dictionary<LegacyProgrammingLanguageGroup, ProgrammingLanguageGroup>
		_legacyLangGroupToLangGroup = new()
		{
			[LegacyProgrammingLanguageGroup.None] = ProgrammingLanguageGroup.None,
			[LegacyProgrammingLanguageGroup.Java] = ProgrammingLanguageGroup.Java,
			[LegacyProgrammingLanguageGroup.JsaNet] = ProgrammingLanguageGroup.JsaNet,
			[LegacyProgrammingLanguageGroup.PHP] = ProgrammingLanguageGroup.PHP,
			[LegacyProgrammingLanguageGroup.JavaScript] = ProgrammingLanguageGroup.JavaScript,
			[LegacyProgrammingLanguageGroup.Python] = ProgrammingLanguageGroup.Python,
			[LegacyProgrammingLanguageGroup.ObjectiveC] = ProgrammingLanguageGroup.ObjectiveC,
			[LegacyProgrammingLanguageGroup.Swift] = ProgrammingLanguageGroup.Swift,
			[LegacyProgrammingLanguageGroup.CPlusPlus] = ProgrammingLanguageGroup.CPlusPlus,
			[LegacyProgrammingLanguageGroup.Go] = ProgrammingLanguageGroup.Go,
			[LegacyProgrammingLanguageGroup.Kotlin] = ProgrammingLanguageGroup.Kotlin,
			[LegacyProgrammingLanguageGroup.SQL] = ProgrammingLanguageGroup.SQL,
			[LegacyProgrammingLanguageGroup.Ruby] = ProgrammingLanguageGroup.Ruby,
			[LegacyProgrammingLanguageGroup.JsaNetMulti] = ProgrammingLanguageGroup.JsaNet,
			[LegacyProgrammingLanguageGroup.Solidity] = ProgrammingLanguageGroup.Solidity
		};

	/// <summary>
	/// Maps single languages straight to the normalized group. Every .NET flavour, Aspx and
	/// CSharpCrossPlatform included, lands in JsaNet, whereas the legacy table gives
	/// CSharpCrossPlatform its own JsaNetMulti group. All is absent and falls back to
	/// ProgrammingLanguageGroup.None.
	/// </summary>
	private static readonly Dictionary<ProgrammingLanguage, ProgrammingLanguageGroup>
		_langToLanguageGroup = new()
		{
			[ProgrammingLanguage.None] = ProgrammingLanguageGroup.None,
			[ProgrammingLanguage.DotNet] = ProgrammingLanguageGroup.JsaNet,
			[ProgrammingLanguage.Php] = ProgrammingLanguageGroup.PHP,
			[ProgrammingLanguage.Java] = ProgrammingLanguageGroup.Java,
			[ProgrammingLanguage.Html] = ProgrammingLanguageGroup.JavaScript,
			[ProgrammingLanguage.JavaScript] = ProgrammingLanguageGroup.JavaScript,
			[ProgrammingLanguage.PlSql] = ProgrammingLanguageGroup.SQL,
			[ProgrammingLanguage.TSql] = ProgrammingLanguageGroup.SQL,
			[ProgrammingLanguage.MySql] = ProgrammingLanguageGroup.SQL,
			[ProgrammingLanguage.Aspx] = ProgrammingLanguageGroup.JsaNet,
			[ProgrammingLanguage.C] = ProgrammingLanguageGroup.CPlusPlus,
			[ProgrammingLanguage.CPlusPlus] = ProgrammingLanguageGroup.CPlusPlus,
			[ProgrammingLanguage.ObjectiveC] = ProgrammingLanguageGroup.ObjectiveC,
			[ProgrammingLanguage.Swift] = ProgrammingLanguageGroup.Swift,
			[ProgrammingLanguage.Python] = ProgrammingLanguageGroup.Python,
			[ProgrammingLanguage.CSharpWinOnly] = ProgrammingLanguageGroup.JsaNet,
			[ProgrammingLanguage.Go] = ProgrammingLanguageGroup.Go,
			[ProgrammingLanguage.Kotlin] = ProgrammingLanguageGroup.Kotlin,
			[ProgrammingLanguage.TypeScript] = ProgrammingLanguageGroup.JavaScript,
			[ProgrammingLanguage.Ruby] = ProgrammingLanguageGroup.Ruby,
			[ProgrammingLanguage.Solidity] = ProgrammingLanguageGroup.Solidity,
			[ProgrammingLanguage.CSharpCrossPlatform] = ProgrammingLanguageGroup.JsaNet
		};

	/// <summary>
	/// True when any one of Aspx, CSharpWinOnly or DotNet is set, whatever else is in the set, so
	/// Java | DotNet gives true. CSharpCrossPlatform is not tested here, while HasDotNetLanguage
	/// does test it.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool HasOnlyWindowsLanguages(this ProgrammingLanguages languages)
	{
		return languages.HasFlag(ProgrammingLanguages.Aspx) || languages.HasFlag(ProgrammingLanguages.CSharpWinOnly)
		                                                    || languages.HasFlag(ProgrammingLanguages.DotNet);
	}

	/// <summary>
	/// True when any of nine flags is set: Kotlin, ObjectiveC, Swift, C, CPlusPlus, the three SQL
	/// dialects or Solidity. These are the languages whose legacy groups map to PmTaint in the
	/// ScanAppType tables, plus Solidity, which maps to Pygrep there.
	/// </summary>
	public static bool HasPmTaintLanguage(this ProgrammingLanguages languageGroup)
	{
		return languageGroup.HasFlag(ProgrammingLanguages.Kotlin)
		       || languageGroup.HasFlag(ProgrammingLanguages.ObjectiveC)
		       || languageGroup.HasFlag(ProgrammingLanguages.Swift)
		       || languageGroup.HasFlag(ProgrammingLanguages.C)
		       || languageGroup.HasFlag(ProgrammingLanguages.CPlusPlus)
		       || languageGroup.HasFlag(ProgrammingLanguages.PlSql)
		       || languageGroup.HasFlag(ProgrammingLanguages.TSql)
		       || languageGroup.HasFlag(ProgrammingLanguages.Solidity)
		       || languageGroup.HasFlag(ProgrammingLanguages.MySql);
	}

	/// <summary>
	/// Picks the languages that go to taint analysis. The input is first widened by
	/// GetPatternLanguages and then split into single values, so IsTaintLanguages judges each flag
	/// on its own. Applied to the whole set, that test would fail as soon as any non-taint language
	/// was present. Example with Java | CPlusPlus and useJsTaintAnalysis false: widening gives Java
	/// | CPlusPlus | C, Java is dropped as non-taint, and the result is C | CPlusPlus.
	/// </summary>
	public static ProgrammingLanguages GetTaintLanguages(this ProgrammingLanguages languages,
		bool useJsTaintAnalysis)
	{
		ProgrammingLanguages patternLanguages = languages.GetPatternLanguages()
			.GetValues()
			.Where(x => x.IsTaintLanguages())
			.Aggregate(ProgrammingLanguages.None, (current, language) => current | language);

		// Html, JavaScript and TypeScript are each non-taint, so the filter above removes them.
		// This switch is the only way they reach the result, and it adds all three even when the
		// input had none of them.
		if (useJsTaintAnalysis)
		{
			patternLanguages |= ProgrammingLanguages.Html | ProgrammingLanguages.JavaScript |
			                    ProgrammingLanguages.TypeScript;
		}

		// Makes sure Solidity is in the result whenever the input carries it.
		if (languages.HasFlag(ProgrammingLanguages.Solidity))
		{
			patternLanguages |= ProgrammingLanguages.Solidity;
		}

		return patternLanguages;
	}

	/// <summary>
	/// Widens a flag set by language family. Any SQL dialect brings in all three, any of
	/// ObjectiveC, C or CPlusPlus brings in C, and JavaScript or TypeScript brings in Html,
	/// JavaScript and TypeScript. Example: ObjectiveC | TSql becomes ObjectiveC | C | PlSql | TSql
	/// | MySql. Html alone does not trigger the JavaScript widening.
	/// </summary>
	public static ProgrammingLanguages GetPatternLanguages(this ProgrammingLanguages languages)
	{
		// Rebuilds the set from the defined enum members whose bits are all present, so bits that
		// match no member are dropped before widening.
		var programmingLanguages = languages.GetValues()
			.Aggregate(ProgrammingLanguages.None, (current, language) => current | language);

		// The three checks read the original input, not the partly widened result, so one widening
		// never triggers another.
		if (languages.IsSqlLanguages())
		{
			programmingLanguages |= SqlLanguages;
		}

		if (languages.IsCLanguages())
		{
			programmingLanguages |= ProgrammingLanguages.C;
		}

		if (languages.IsJavaScriptLanguages())
		{
			programmingLanguages |= ProgrammingLanguages.Html | ProgrammingLanguages.JavaScript |
			                        ProgrammingLanguages.TypeScript;
		}

		return programmingLanguages;
	}


	/// <summary>
	/// Returns the array stored in _legacyLangGroupToLangMapping itself, so callers must not write
	/// into it or later lookups would see the change. A group with no entry gets the array stored
	/// for None.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ProgrammingLanguage[] ToProgrammingLanguagesCollection(
		this LegacyProgrammingLanguageGroup languageGroup)
	{
		return _legacyLangGroupToLangMapping.TryGetValue(languageGroup, out var value)
			? value
			: _legacyLangGroupToLangMapping[LegacyProgrammingLanguageGroup.None];
	}

	/// <summary>
	/// Expands a legacy group to its languages and ORs their flags through the
	/// ProgrammingLanguage[] overload. CPlusPlus gives C | CPlusPlus, and SQL gives the three
	/// dialect flags.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ProgrammingLanguages ToProgrammingLanguages(this LegacyProgrammingLanguageGroup languageGroup) =>
		languageGroup.ToProgrammingLanguagesCollection().ToProgrammingLanguages();

	/// <summary>
	/// Returns the legacy group, not a normalized ProgrammingLanguageGroup;
	/// ToProgrammingLanguageNormalizedGroup gives the latter. Languages without an entry, such as
	/// All, get LegacyProgrammingLanguageGroup.None.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static LegacyProgrammingLanguageGroup ToProgrammingLanguageGroup(this ProgrammingLanguage language)
	{
		return _langToLegacyLangGroupMapping.TryGetValue(language, out var legacy)
			? legacy
			: _langToLegacyLangGroupMapping[ProgrammingLanguage.None];
	}

	/// <summary>
	/// Not an extension method. An SQL dialect returns just the three SQL flags. Any other language
	/// returns its own flag, plus C for a C-family language, plus all SQL flags, Html and
	/// JavaScript, but not TypeScript. Example: Java gives Java | PlSql | TSql | MySql | Html |
	/// JavaScript, and ObjectiveC gives the same extras plus ObjectiveC | C.
	/// </summary>
	public static ProgrammingLanguages GetAvailableLanguages(ProgrammingLanguage language)
	{
		if (IsSqlLanguage(language))
		{
			return SqlLanguages;
		}

		// The flag is made by shifting 1 left by the ProgrammingLanguage numeric value instead of
		// reading _langToLangsMapping. It is right only while each ProgrammingLanguages flag sits
		// at the bit position equal to the matching ProgrammingLanguage value.
		ProgrammingLanguages programmingLanguages = (ProgrammingLanguages)(1 << (int)language);
		if (IsCLanguage(language))
		{
			programmingLanguages |= ProgrammingLanguages.C;
		}

		return programmingLanguages | SqlLanguages | ProgrammingLanguages.Html | ProgrammingLanguages.JavaScript;
	}

	/// <summary>
	/// Single-value counterpart of IsSqlLanguages: true for PlSql, TSql or MySql only.
	/// </summary>
	public static bool IsSqlLanguage(this ProgrammingLanguage language)
	{
		return language is ProgrammingLanguage.PlSql or ProgrammingLanguage.TSql or ProgrammingLanguage.MySql;
	}

	/// <summary>
	/// True when at least one SQL dialect flag is set, even alongside other languages;
	/// IsOnlySqlLanguages is the SQL-only test.
	/// </summary>
	public static bool IsSqlLanguages(this ProgrammingLanguages languages)
	{
		return languages.HasFlag(ProgrammingLanguages.PlSql) || languages.HasFlag(ProgrammingLanguages.TSql) ||
		       languages.HasFlag(ProgrammingLanguages.MySql);
	}

	/// <summary>
	/// Tests for either .NET legacy group. The array must not be null, because Enumerable.Contains
	/// throws ArgumentNullException for a null source; the array overloads of ToScanAppType and
	/// ToProgrammingLanguages check for null first.
	/// </summary>
	public static bool HasDotNetLanguage(this LegacyProgrammingLanguageGroup[] languageGroups)
	{
		return languageGroups.Contains(LegacyProgrammingLanguageGroup.JsaNetMulti) ||
		       languageGroups.Contains(LegacyProgrammingLanguageGroup.JsaNet);
	}

	/// <summary>
	/// Flag-set version: true if any of Aspx, CSharpWinOnly, CSharpCrossPlatform or DotNet is set.
	/// </summary>
	public static bool HasDotNetLanguage(this ProgrammingLanguages languages)
	{
		return languages.HasFlag(ProgrammingLanguages.Aspx) || languages.HasFlag(ProgrammingLanguages.CSharpWinOnly) ||
		       languages.HasFlag(ProgrammingLanguages.CSharpCrossPlatform) || languages.HasFlag(ProgrammingLanguages.DotNet);
	}

	/// <summary>
	/// ObjectiveC counts as a C-family language here, so GetAvailableLanguages adds C for it.
	/// </summary>
	public static bool IsCLanguage(this ProgrammingLanguage language)
	{
		return language is ProgrammingLanguage.ObjectiveC or ProgrammingLanguage.C or ProgrammingLanguage.CPlusPlus;
	}

	/// <summary>
	/// Flag-set version of IsCLanguage. Any one of ObjectiveC, C or CPlusPlus is enough, and it
	/// drives the C widening in GetPatternLanguages.
	/// </summary>
	public static bool IsCLanguages(this ProgrammingLanguages languages)
	{
		return languages.HasFlag(ProgrammingLanguages.ObjectiveC) || languages.HasFlag(ProgrammingLanguages.C) ||
		       languages.HasFlag(ProgrammingLanguages.CPlusPlus);
	}

	/// <summary>
	/// Html is not tested, so a set holding only Html does not count as JavaScript.
	/// </summary>
	public static bool IsJavaScriptLanguages(this ProgrammingLanguages languages)
	{
		return languages.HasFlag(ProgrammingLanguages.JavaScript) ||
		       languages.HasFlag(ProgrammingLanguages.TypeScript);
	}

	/// <summary>
	/// True when any of eleven non-taint flags is set. For a mixed set such as Java | Swift this is
	/// true, so IsTaintLanguages is false; that is why GetTaintLanguages tests single values rather
	/// than whole sets.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNonTaintLanguages(this ProgrammingLanguages language)
	{
		return language.HasFlag(ProgrammingLanguages.CSharpWinOnly) || language.HasFlag(ProgrammingLanguages.DotNet) ||
		       language.HasFlag(ProgrammingLanguages.Java) || language.HasFlag(ProgrammingLanguages.Php) ||
		       language.HasFlag(ProgrammingLanguages.JavaScript) || language.HasFlag(ProgrammingLanguages.TypeScript) ||
		       language.HasFlag(ProgrammingLanguages.Html) ||
		       language.HasFlag(ProgrammingLanguages.Python) || language.HasFlag(ProgrammingLanguages.Ruby) ||
		       language.HasFlag(ProgrammingLanguages.Go) ||
		       language.HasFlag(ProgrammingLanguages.CSharpCrossPlatform);
	}

	/// <summary>
	/// Plain negation of IsNonTaintLanguages: true only when none of the eleven non-taint flags is
	/// set, so Swift | Kotlin is taint but Swift | Java is not.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsTaintLanguages(this ProgrammingLanguages languages) => !languages.IsNonTaintLanguages();

	/// <summary>
	/// Legacy-group version. Eight groups are non-taint: Java, JsaNet, JsaNetMulti, PHP,
	/// JavaScript, Ruby, Python and Go. Every other group, None included, falls to the default arm
	/// and counts as taint.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsNonTaintLanguage(this LegacyProgrammingLanguageGroup language)
	{
		return language switch
		{
			LegacyProgrammingLanguageGroup.Java or LegacyProgrammingLanguageGroup.JsaNet or LegacyProgrammingLanguageGroup.PHP or LegacyProgrammingLanguageGroup.JavaScript or
				LegacyProgrammingLanguageGroup.Ruby or LegacyProgrammingLanguageGroup.Python or LegacyProgrammingLanguageGroup.Go or
				LegacyProgrammingLanguageGroup.JsaNetMulti => true,
			_ => false
		};
	}

	/// <summary>
	/// Negation of IsNonTaintLanguage, so IsTaintLanguage(None) is true.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsTaintLanguage(this LegacyProgrammingLanguageGroup language) => !language.IsNonTaintLanguage();

	/// <summary>
	/// Reads _langToScanAppTypeMapping; None, All and any other unlisted language give
	/// ScanAppType.None.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ScanAppType ToScanAppType(this ProgrammingLanguage language)
	{
		return _langToScanAppTypeMapping.TryGetValue(language, out var appType) ? appType : ScanAppType.None;
	}


	/// <summary>
	/// Goes through the legacy group. Html and TypeScript take the JavaScript group's answer
	/// (true), and C takes the CPlusPlus group's answer (false).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool SupportsDependenciesDownloading(this ProgrammingLanguage language) =>
		language.ToProgrammingLanguageGroup().SupportsDependenciesDownloading();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool SupportsDependenciesDownloading(this LegacyProgrammingLanguageGroup languageGroup) =>
		_languageGroupsThatSupportsDepsDownload.Contains(languageGroup);

	/// <summary>
	/// Single-group lookup; a group without an entry, None included, gives ScanAppType.None.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ScanAppType ToScanAppType(this LegacyProgrammingLanguageGroup languageGroup)
	{
		return _legacyLangGroupToScanAppTypeMapping.TryGetValue(languageGroup, out var appType)
			? appType
			: ScanAppType.None;
	}

	/// <summary>
	/// Combines the ScanAppType of every group with OR. Example: [Java, SQL, Kotlin] gives Java |
	/// PmTaint, since SQL and Kotlin share PmTaint. An empty array gives None.
	/// </summary>
	public static ScanAppType ToScanAppType(this LegacyProgrammingLanguageGroup[] languageGroups)
	{
		// A null array is treated like an empty one instead of throwing.
		if (languageGroups is null)
		{
			return ScanAppType.None;
		}

		return languageGroups.Aggregate(ScanAppType.None,
				(current, languageGroup) => current | languageGroup.ToScanAppType());
	}

	/// <summary>
	/// True when the combined type includes any of Java, JsaNet, PHP, Python, JavaScript, Ruby,
	/// Pygrep, Slither or Go. A value that is only PmTaint, such as the result for [SQL, Kotlin],
	/// gives false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool HasNonTaintMainLanguage(this ScanAppType type) =>
		type.HasFlag(ScanAppType.Java) || type.HasFlag(ScanAppType.JsaNet) || type.HasFlag(ScanAppType.PHP) ||
		type.HasFlag(ScanAppType.Python) || type.HasFlag(ScanAppType.JavaScript) || type.HasFlag(ScanAppType.Ruby) ||
		type.HasFlag(ScanAppType.Pygrep) || type.HasFlag(ScanAppType.Slither) || type.HasFlag(ScanAppType.Go);

	#endregion

	/// <summary>
	/// Splits a flag set into single ProgrammingLanguage values. Each defined member whose bits are
	/// all present, other than None, is mapped through _langsToLangMapping. The HashSet removes
	/// duplicates, and its enumeration order is not defined. Example: Java | Php gives {Java, Php}.
	/// A set with no such member, such as 0, yields the single value ProgrammingLanguage.None,
	/// never an empty sequence.
	/// </summary>
	public static IEnumerable<ProgrammingLanguage> ToProgrammingLanguages(this ProgrammingLanguages languages)
	{
		var programmingLanguages = new HashSet<ProgrammingLanguage>();
		foreach (ProgrammingLanguages value in Enum.GetValues(typeof(ProgrammingLanguages)))
		{
			if (languages.HasFlag(value) && value != ProgrammingLanguages.None)
			{
				// A member without an entry in the table becomes default(ProgrammingLanguage), the
				// enum's zero value, instead of being skipped.
				programmingLanguages.Add(_langsToLangMapping.GetValueOrDefault(value));
			}
		}

		if (programmingLanguages.Count == 0)
		{
			programmingLanguages.Add(ProgrammingLanguage.None);
		}

		return programmingLanguages;
	}

	/// <summary>
	/// Goes from flag set to legacy groups to ScanAppType and ORs the results. Example: C |
	/// CPlusPlus | Kotlin gives the groups CPlusPlus and Kotlin, both PmTaint, so the result is
	/// PmTaint. A zero set yields no groups and therefore ScanAppType.None.
	/// </summary>
	public static ScanAppType ToScanAppType(this ProgrammingLanguages languages)
	{
		return languages.ToLegacyProgrammingLanguageGroups().Aggregate(ScanAppType.None, (current, group) =>
			current | group.ToScanAppType());
	}

	/// <summary>
	/// Maps each language in the set to its legacy group and removes repeated groups, so JavaScript
	/// | TypeScript | Html gives only JavaScript. A zero set returns an empty array here, while
	/// ToProgrammingLanguages alone would have produced [None] and so the None group.
	/// </summary>
	public static IEnumerable<LegacyProgrammingLanguageGroup> ToLegacyProgrammingLanguageGroups(
		this ProgrammingLanguages languages)
	{
		return languages != 0
			? languages.ToProgrammingLanguages().Select(x => x.ToProgrammingLanguageGroup()).Distinct()
			: Array.Empty<LegacyProgrammingLanguageGroup>();
	}


	/// <summary>
	/// True only when the set maps to exactly one distinct legacy group and that group is SQL.
	/// PlSql | MySql gives true, PlSql | Java gives two groups and false, and 0 gives no groups and
	/// false.
	/// </summary>
	public static bool IsOnlySqlLanguages(this ProgrammingLanguages languages)
	{
		List<LegacyProgrammingLanguageGroup> legacyLanguageGroups = languages.ToLegacyProgrammingLanguageGroups().ToList();

		return legacyLanguageGroups.Count == 1 && legacyLanguageGroups.First() == LegacyProgrammingLanguageGroup.SQL;
	}

	/// <summary>
	/// ORs the flag sets of all groups, each expanded through the single-group overload. A null
	/// array gives None, and [JavaScript, SQL] gives JavaScript | TypeScript | PlSql | MySql |
	/// TSql.
	/// </summary>
	public static ProgrammingLanguages ToProgrammingLanguages(
		this LegacyProgrammingLanguageGroup[] languagesCollection)
	{
		if (languagesCollection is null)
		{
			return ProgrammingLanguages.None;
		}

		return languagesCollection.Aggregate(ProgrammingLanguages.None, (current, languageGroup) =>
			current | languageGroup.ToProgrammingLanguages());
	}

	/// <summary>
	/// Converts an array of single languages into one flag set; a null array gives None.
	/// </summary>
	public static ProgrammingLanguages ToProgrammingLanguages(
		this ProgrammingLanguage[] languagesCollection)
	{
		if (languagesCollection is null)
		{
			return ProgrammingLanguages.None;
		}

		// Without All, each value is looked up in _langToLangsMapping and ORed in. A value with no
		// entry contributes default(ProgrammingLanguages), which is zero and adds nothing, and an
		// empty array gives None.
		if (!languagesCollection.Contains(ProgrammingLanguage.All))
		{
			return languagesCollection.Aggregate(ProgrammingLanguages.None, (current, language) =>
				current | _langToLangsMapping.GetValueOrDefault(language));
		}

		// If All appears anywhere, the other values are ignored. Casting -1 to the enum sets every
		// bit, so GetValues returns every defined member, and ORing them yields the union of all
		// defined flags with no undefined bits.
		return ((ProgrammingLanguages)(-1)).GetValues()
			.Aggregate(ProgrammingLanguages.None, (current, language) => current | language);
	}

	/// <summary>
	/// Single-value lookup: All maps to None here rather than being expanded, and an unmapped value
	/// adds nothing to None.
	/// </summary>
	public static ProgrammingLanguages ToProgrammingLanguages(this ProgrammingLanguage language)
	{
		return ProgrammingLanguages.None | _langToLangsMapping.GetValueOrDefault(language);
	}

	/// <summary>
	/// Lists every defined member whose bits are all set in the value, using Enum.GetValues and
	/// HasFlag. A zero-valued member, if the enum has one, is always included because HasFlag of
	/// zero is true. A composite member appears only when all of its bits are present.
	/// </summary>
	public static IEnumerable<ProgrammingLanguages> GetValues(this ProgrammingLanguages flagsEnum)
	{
		return Enum.GetValues(flagsEnum.GetType()).Cast<ProgrammingLanguages>()
			.Where(x => flagsEnum.HasFlag(x));
	}

	/// <summary>
	/// Same enumeration for ScanAppType values.
	/// </summary>
	public static IEnumerable<ScanAppType> GetValues(this ScanAppType flagsEnum)
	{
		return Enum.GetValues(flagsEnum.GetType()).Cast<ScanAppType>()
			.Where(x => flagsEnum.HasFlag(x));
	}

	#region

	/// <summary>
	/// Normalizes a legacy group through _legacyLangGroupToLangGroup; unmapped groups give
	/// ProgrammingLanguageGroup.None.
	/// </summary>
	public static ProgrammingLanguageGroup ToProgrammingLanguageGroup(this LegacyProgrammingLanguageGroup languageGroup)
	{
		return _legacyLangGroupToLangGroup.GetValueOrDefault(languageGroup, ProgrammingLanguageGroup.None);
	}

	/// <summary>
	/// Returns the normalized group straight from the language, so CSharpCrossPlatform gives JsaNet
	/// without passing through JsaNetMulti.
	/// </summary>
	public static ProgrammingLanguageGroup ToProgrammingLanguageNormalizedGroup(this ProgrammingLanguage language)
	{
		return _langToLanguageGroup.GetValueOrDefault(language, ProgrammingLanguageGroup.None);
	}

	/// <summary>
	/// Translates each flag to the PmTaint flag enum with its own independent check, so any
	/// combination carries over. Example: DotNet | Aspx | TypeScript gives CSharp | Aspx |
	/// TypeScript. Flags without a branch, such as SandBox and Binary, are dropped.
	/// </summary>
	public static PmTaintProgrammingLanguages ToPmTaintProgrammingLanguages(
		this ProgrammingLanguages programmingLanguages)
	{
		PmTaintProgrammingLanguages languages = PmTaintProgrammingLanguages.None;

		// The three C# flavours collapse into the single PmTaint CSharp flag, so the result cannot
		// tell them apart.
		if (programmingLanguages.HasFlag(ProgrammingLanguages.DotNet)
		    || programmingLanguages.HasFlag(ProgrammingLanguages.CSharpWinOnly)
		    || programmingLanguages.HasFlag(ProgrammingLanguages.CSharpCrossPlatform))
		{
			languages |= PmTaintProgrammingLanguages.CSharp;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Php))
		{
			languages |= PmTaintProgrammingLanguages.Php;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Java))
		{
			languages |= PmTaintProgrammingLanguages.Java;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Html))
		{
			languages |= PmTaintProgrammingLanguages.Html;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.JavaScript))
		{
			languages |= PmTaintProgrammingLanguages.JavaScript;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.PlSql))
		{
			languages |= PmTaintProgrammingLanguages.PlSql;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.TSql))
		{
			languages |= PmTaintProgrammingLanguages.TSql;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.MySql))
		{
			languages |= PmTaintProgrammingLanguages.MySql;
		}

		// Aspx is kept as its own PmTaint flag and does not add CSharp.
		if (programmingLanguages.HasFlag(ProgrammingLanguages.Aspx))
		{
			languages |= PmTaintProgrammingLanguages.Aspx;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.C))
		{
			languages |= PmTaintProgrammingLanguages.C;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.CPlusPlus))
		{
			languages |= PmTaintProgrammingLanguages.CPlusPlus;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.ObjectiveC))
		{
			languages |= PmTaintProgrammingLanguages.ObjectiveC;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Swift))
		{
			languages |= PmTaintProgrammingLanguages.Swift;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Python))
		{
			languages |= PmTaintProgrammingLanguages.Python;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Go))
		{
			languages |= PmTaintProgrammingLanguages.Go;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Kotlin))
		{
			languages |= PmTaintProgrammingLanguages.Kotlin;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.TypeScript))
		{
			languages |= PmTaintProgrammingLanguages.TypeScript;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Ruby))
		{
			languages |= PmTaintProgrammingLanguages.Ruby;
		}

		if (programmingLanguages.HasFlag(ProgrammingLanguages.Solidity))
		{
			languages |= PmTaintProgrammingLanguages.Solidity;
		}

		return languages;
	}

	#endregion
}
