/*
 * Converts between the single-value ProgrammingLanguage enum, the ProgrammingLanguages flags enum,
 * the legacy and normalized language-group enums and the ScanAppType flags, using fixed lookup
 * tables built once when the class is initialized. Flags-to-single and single-to-flags conversions
 * use the per-language tables. Scanner type and dependency-download support are decided per legacy
 * group, so a language is first mapped to its group. Predicates sort languages into SQL, C-family,
 * .NET and taint versus non-taint, and GetPatternLanguages and GetTaintLanguages use them to widen
 * or filter a flags set. A lookup of a value missing from a table falls back to a None value
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.PmTaint;

namespace Messages.DataContracts.Enums.Extensions;

/// <summary>
/// All tables below are read by the methods and never written by them.
/// ToProgrammingLanguagesCollection hands out the stored arrays themselves, so a caller that writes
/// into a returned array changes every later lookup for that group.
/// </summary>
public static class LanguageExtensions {
    /// <summary>
    /// Maps each single ProgrammingLanguages flag to its ProgrammingLanguage counterpart. It has no
    /// key for All or for combined values, so ToProgrammingLanguages(ProgrammingLanguages) reads it
    /// one defined member at a time, and an unmapped member yields default(ProgrammingLanguage).
    /// </summary>
    private static readonly Dictionary<ProgrammingLanguages, ProgrammingLanguage> _langsToLangMapping = new Dictionary<ProgrammingLanguages, ProgrammingLanguage>
    {
        [DataContracts.PmTaint.ProgrammingLanguages.None] = DataContracts.PmTaint.ProgrammingLanguage.None,
        [DataContracts.PmTaint.ProgrammingLanguages.DotNet] = DataContracts.PmTaint.ProgrammingLanguage.DotNet,
        [DataContracts.PmTaint.ProgrammingLanguages.Php] = DataContracts.PmTaint.ProgrammingLanguage.Php,
        [DataContracts.PmTaint.ProgrammingLanguages.Java] = DataContracts.PmTaint.ProgrammingLanguage.Java,
        [DataContracts.PmTaint.ProgrammingLanguages.Html] = DataContracts.PmTaint.ProgrammingLanguage.Html,
        [DataContracts.PmTaint.ProgrammingLanguages.JavaScript] = DataContracts.PmTaint.ProgrammingLanguage.JavaScript,
        [DataContracts.PmTaint.ProgrammingLanguages.SandBox] = DataContracts.PmTaint.ProgrammingLanguage.SandBox,
        [DataContracts.PmTaint.ProgrammingLanguages.Binary] = DataContracts.PmTaint.ProgrammingLanguage.Binary,
        [DataContracts.PmTaint.ProgrammingLanguages.PlSql] = DataContracts.PmTaint.ProgrammingLanguage.PlSql,
        [DataContracts.PmTaint.ProgrammingLanguages.TSql] = DataContracts.PmTaint.ProgrammingLanguage.TSql,
        [DataContracts.PmTaint.ProgrammingLanguages.MySql] = DataContracts.PmTaint.ProgrammingLanguage.MySql,
        [DataContracts.PmTaint.ProgrammingLanguages.Aspx] = DataContracts.PmTaint.ProgrammingLanguage.Aspx,
        [DataContracts.PmTaint.ProgrammingLanguages.C] = DataContracts.PmTaint.ProgrammingLanguage.C,
        [DataContracts.PmTaint.ProgrammingLanguages.CPlusPlus] = DataContracts.PmTaint.ProgrammingLanguage.CPlusPlus,
        [DataContracts.PmTaint.ProgrammingLanguages.ObjectiveC] = DataContracts.PmTaint.ProgrammingLanguage.ObjectiveC,
        [DataContracts.PmTaint.ProgrammingLanguages.Swift] = DataContracts.PmTaint.ProgrammingLanguage.Swift,
        [DataContracts.PmTaint.ProgrammingLanguages.Python] = DataContracts.PmTaint.ProgrammingLanguage.Python,
        [DataContracts.PmTaint.ProgrammingLanguages.Ruby] = DataContracts.PmTaint.ProgrammingLanguage.Ruby,
        [DataContracts.PmTaint.ProgrammingLanguages.Solidity] = DataContracts.PmTaint.ProgrammingLanguage.Solidity,
        [DataContracts.PmTaint.ProgrammingLanguages.CSharp] = DataContracts.PmTaint.ProgrammingLanguage.CSharp,
        [DataContracts.PmTaint.ProgrammingLanguages.VB] = DataContracts.PmTaint.ProgrammingLanguage.VB,
        [DataContracts.PmTaint.ProgrammingLanguages.JsaNet] = DataContracts.PmTaint.ProgrammingLanguage.JsaNet,
        [DataContracts.PmTaint.ProgrammingLanguages.Go] = DataContracts.PmTaint.ProgrammingLanguage.Go,
        [DataContracts.PmTaint.ProgrammingLanguages.Kotlin] = DataContracts.PmTaint.ProgrammingLanguage.Kotlin,
        [DataContracts.PmTaint.ProgrammingLanguages.TypeScript] = DataContracts.PmTaint.ProgrammingLanguage.TypeScript,
    };

    /// <summary>
    /// Reverse of the table above, with one addition: ProgrammingLanguage.All maps to
    /// ProgrammingLanguages.None. A lone All therefore converts to an empty flag set, while an
    /// array containing All is handled separately in ToProgrammingLanguages(ProgrammingLanguage[])
    /// and becomes every defined flag.
    /// </summary>
    private static readonly Dictionary<ProgrammingLanguage, ProgrammingLanguages> _langToLangsMapping = new Dictionary<ProgrammingLanguage, ProgrammingLanguages>
    {
        [DataContracts.PmTaint.ProgrammingLanguage.None] = DataContracts.PmTaint.ProgrammingLanguages.None,
        [DataContracts.PmTaint.ProgrammingLanguage.DotNet] = DataContracts.PmTaint.ProgrammingLanguages.DotNet,
        [DataContracts.PmTaint.ProgrammingLanguage.Php] = DataContracts.PmTaint.ProgrammingLanguages.Php,
        [DataContracts.PmTaint.ProgrammingLanguage.Java] = DataContracts.PmTaint.ProgrammingLanguages.Java,
        [DataContracts.PmTaint.ProgrammingLanguage.Html] = DataContracts.PmTaint.ProgrammingLanguages.Html,
        [DataContracts.PmTaint.ProgrammingLanguage.JavaScript] = DataContracts.PmTaint.ProgrammingLanguages.JavaScript,
        [DataContracts.PmTaint.ProgrammingLanguage.All] = DataContracts.PmTaint.ProgrammingLanguages.None,
        [DataContracts.PmTaint.ProgrammingLanguage.SandBox] = DataContracts.PmTaint.ProgrammingLanguages.SandBox,
        [DataContracts.PmTaint.ProgrammingLanguage.Binary] = DataContracts.PmTaint.ProgrammingLanguages.Binary,
        [DataContracts.PmTaint.ProgrammingLanguage.PlSql] = DataContracts.PmTaint.ProgrammingLanguages.PlSql,
        [DataContracts.PmTaint.ProgrammingLanguage.TSql] = DataContracts.PmTaint.ProgrammingLanguages.TSql,
        [DataContracts.PmTaint.ProgrammingLanguage.MySql] = DataContracts.PmTaint.ProgrammingLanguages.MySql,
        [DataContracts.PmTaint.ProgrammingLanguage.Aspx] = DataContracts.PmTaint.ProgrammingLanguages.Aspx,
        [DataContracts.PmTaint.ProgrammingLanguage.C] = DataContracts.PmTaint.ProgrammingLanguages.C,
        [DataContracts.PmTaint.ProgrammingLanguage.CPlusPlus] = DataContracts.PmTaint.ProgrammingLanguages.CPlusPlus,
        [DataContracts.PmTaint.ProgrammingLanguage.ObjectiveC] = DataContracts.PmTaint.ProgrammingLanguages.ObjectiveC,
        [DataContracts.PmTaint.ProgrammingLanguage.Swift] = DataContracts.PmTaint.ProgrammingLanguages.Swift,
        [DataContracts.PmTaint.ProgrammingLanguage.Python] = DataContracts.PmTaint.ProgrammingLanguages.Python,
        [DataContracts.PmTaint.ProgrammingLanguage.Ruby] = DataContracts.PmTaint.ProgrammingLanguages.Ruby,
        [DataContracts.PmTaint.ProgrammingLanguage.CSharp] = DataContracts.PmTaint.ProgrammingLanguages.CSharp,
        [DataContracts.PmTaint.ProgrammingLanguage.VB] = DataContracts.PmTaint.ProgrammingLanguages.VB,
        [DataContracts.PmTaint.ProgrammingLanguage.JsaNet] = DataContracts.PmTaint.ProgrammingLanguages.JsaNet,
        [DataContracts.PmTaint.ProgrammingLanguage.Go] = DataContracts.PmTaint.ProgrammingLanguages.Go,
        [DataContracts.PmTaint.ProgrammingLanguage.Kotlin] = DataContracts.PmTaint.ProgrammingLanguages.Kotlin,
        [DataContracts.PmTaint.ProgrammingLanguage.TypeScript] = DataContracts.PmTaint.ProgrammingLanguages.TypeScript,
        [DataContracts.PmTaint.ProgrammingLanguage.Solidity] = DataContracts.PmTaint.ProgrammingLanguages.Solidity
    };

    /// <summary>
    /// Expands a legacy group into the languages it covers. JavaScript covers JavaScript and
    /// TypeScript, CPlusPlus covers C++ and C, and DataBaseSql covers the three SQL dialects. Html,
    /// DotNet, Aspx, SandBox and Binary are in no group's array. A round trip through
    /// _langToLegacyLangGroupMapping therefore loses them: Html goes to the JavaScript group and
    /// comes back as JavaScript and TypeScript.
    /// </summary>
    private static readonly Dictionary<LegacyProgrammingLanguageGroup, ProgrammingLanguage[]> _legacyLangGroupToLangMapping = new Dictionary<LegacyProgrammingLanguageGroup, ProgrammingLanguage[]>
    {
        [LegacyProgrammingLanguageGroup.None] = new[] { DataContracts.PmTaint.ProgrammingLanguage.None },
        [LegacyProgrammingLanguageGroup.Java] = new[] { DataContracts.PmTaint.ProgrammingLanguage.Java },
        [LegacyProgrammingLanguageGroup.CSharp] = new[] { DataContracts.PmTaint.ProgrammingLanguage.CSharp },
        [LegacyProgrammingLanguageGroup.JsaNet] = new[] { DataContracts.PmTaint.ProgrammingLanguage.JsaNet },

        // visual basick or ASP.NET
        [LegacyProgrammingLanguageGroup.VBaspnet] = new[] { DataContracts.PmTaint.ProgrammingLanguage.VB },

        [LegacyProgrammingLanguageGroup.PHP] = new[] { DataContracts.PmTaint.ProgrammingLanguage.Php },
        [LegacyProgrammingLanguageGroup.JavaScript] = new[] { DataContracts.PmTaint.ProgrammingLanguage.JavaScript, DataContracts.PmTaint.ProgrammingLanguage.TypeScript },

        [LegacyProgrammingLanguageGroup.Python] = new[] { DataContracts.PmTaint.ProgrammingLanguage.Python },
        [LegacyProgrammingLanguageGroup.Ruby] = new[] { DataContracts.PmTaint.ProgrammingLanguage.Ruby },

        [LegacyProgrammingLanguageGroup.ObjectiveC] = new[] { DataContracts.PmTaint.ProgrammingLanguage.ObjectiveC },
        [LegacyProgrammingLanguageGroup.Swift] = new[] { DataContracts.PmTaint.ProgrammingLanguage.Swift },
        [LegacyProgrammingLanguageGroup.CPlusPlus] = new[] { DataContracts.PmTaint.ProgrammingLanguage.CPlusPlus, DataContracts.PmTaint.ProgrammingLanguage.C },
        [LegacyProgrammingLanguageGroup.DataBaseSql] = new[] { DataContracts.PmTaint.ProgrammingLanguage.PlSql, DataContracts.PmTaint.ProgrammingLanguage.MySql, DataContracts.PmTaint.ProgrammingLanguage.TSql },
        [LegacyProgrammingLanguageGroup.Go] = new[] { DataContracts.PmTaint.ProgrammingLanguage.Go },
        [LegacyProgrammingLanguageGroup.Kotlin] = new[] { DataContracts.PmTaint.ProgrammingLanguage.Kotlin },
        [LegacyProgrammingLanguageGroup.Solidity] = new[] { DataContracts.PmTaint.ProgrammingLanguage.Solidity },
    };

    /// <summary>
    /// Folds each language into one legacy group. DotNet, CSharp and Aspx share CSharp, while
    /// JavaScript, TypeScript and Html share JavaScript. SandBox, Binary and All have no entry, so
    /// ToProgrammingLanguageGroup returns the None group for them.
    /// </summary>
    private static readonly Dictionary<ProgrammingLanguage, LegacyProgrammingLanguageGroup> _langToLegacyLangGroupMapping = new Dictionary<ProgrammingLanguage, LegacyProgrammingLanguageGroup>
    {
        [ProgrammingLanguage.None] = LegacyProgrammingLanguageGroup.None,
        [ProgrammingLanguage.Java] = LegacyProgrammingLanguageGroup.Java,
        [ProgrammingLanguage.DotNet] = LegacyProgrammingLanguageGroup.CSharp,
        [ProgrammingLanguage.CSharp] = LegacyProgrammingLanguageGroup.CSharp,
        [ProgrammingLanguage.Aspx] = LegacyProgrammingLanguageGroup.CSharp,
        [ProgrammingLanguage.VB] = LegacyProgrammingLanguageGroup.VBaspnet,
        [ProgrammingLanguage.JsaNet] = LegacyProgrammingLanguageGroup.JsaNet,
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
        [ProgrammingLanguage.MySql] = LegacyProgrammingLanguageGroup.DataBaseSql,
        [ProgrammingLanguage.TSql] = LegacyProgrammingLanguageGroup.DataBaseSql,
        [ProgrammingLanguage.PlSql] = LegacyProgrammingLanguageGroup.DataBaseSql,
        [ProgrammingLanguage.Go] = LegacyProgrammingLanguageGroup.Go,
        [ProgrammingLanguage.Kotlin] = LegacyProgrammingLanguageGroup.Kotlin,
    };

    /// <summary>
    /// Chooses the scanner type for a legacy group. Several groups share PmTaint, and Solidity goes
    /// to Pygrep. The None group has no entry, so ToScanAppType yields ScanAppType.None for it.
    /// </summary>
    private static readonly Dictionary<LegacyProgrammingLanguageGroup, ScanAppType> _legacyLangGroupToScanAppTypeMapping = new Dictionary<LegacyProgrammingLanguageGroup, ScanAppType>
    {
        [LegacyProgrammingLanguageGroup.PHP] = ScanAppType.PHP,
        [LegacyProgrammingLanguageGroup.Java] = ScanAppType.Java,
        [LegacyProgrammingLanguageGroup.CSharp] = ScanAppType.CSharpWinOnly,
        [LegacyProgrammingLanguageGroup.VBaspnet] = ScanAppType.CSharpWinOnly,
        [LegacyProgrammingLanguageGroup.JsaNet] = ScanAppType.JsaNet,
        [LegacyProgrammingLanguageGroup.JavaScript] = ScanAppType.JavaScript,
        [LegacyProgrammingLanguageGroup.Python] = ScanAppType.Python,
        [LegacyProgrammingLanguageGroup.Ruby] = ScanAppType.Ruby,
        [LegacyProgrammingLanguageGroup.Go] = ScanAppType.Go,

        [LegacyProgrammingLanguageGroup.Solidity] = ScanAppType.Pygrep,

        [LegacyProgrammingLanguageGroup.Swift] = ScanAppType.PmTaint,
        [LegacyProgrammingLanguageGroup.ObjectiveC] = ScanAppType.PmTaint,
        [LegacyProgrammingLanguageGroup.CPlusPlus] = ScanAppType.PmTaint,
        [LegacyProgrammingLanguageGroup.DataBaseSql] = ScanAppType.PmTaint,
        [LegacyProgrammingLanguageGroup.Kotlin] = ScanAppType.PmTaint,
    };

    /// <summary>
    /// Per-language counterpart of the group table above. For every language listed here it gives
    /// the same ScanAppType as going through _langToLegacyLangGroupMapping and then
    /// _legacyLangGroupToScanAppTypeMapping. Languages without an entry (None, SandBox, Binary,
    /// All) produce ScanAppType.None.
    /// </summary>
    private static readonly Dictionary<ProgrammingLanguage, ScanAppType> _langToScanAppTypeMapping = new Dictionary<ProgrammingLanguage, ScanAppType>
    {
        [ProgrammingLanguage.Php] = ScanAppType.PHP,
        [ProgrammingLanguage.Java] = ScanAppType.Java,
        [ProgrammingLanguage.CSharp] = ScanAppType.CSharpWinOnly,
        [ProgrammingLanguage.VB] = ScanAppType.CSharpWinOnly,
        [ProgrammingLanguage.Aspx] = ScanAppType.CSharpWinOnly,
        [ProgrammingLanguage.DotNet] = ScanAppType.CSharpWinOnly,
        [ProgrammingLanguage.JsaNet] = ScanAppType.JsaNet,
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
        [ProgrammingLanguage.Kotlin] = ScanAppType.PmTaint,
    };

    /// <summary>
    /// Legacy groups for which SupportsDependenciesDownloading returns true. Membership is the only
    /// test, so any group not listed, including None and all PmTaint groups, reports false.
    /// </summary>
    private static readonly HashSet<LegacyProgrammingLanguageGroup> _languageGroupsThatSupportsDepsDownload = new()
    {
        LegacyProgrammingLanguageGroup.CSharp,
        LegacyProgrammingLanguageGroup.JsaNet,
        LegacyProgrammingLanguageGroup.VBaspnet,
        LegacyProgrammingLanguageGroup.JavaScript,
        LegacyProgrammingLanguageGroup.Java,
        LegacyProgrammingLanguageGroup.Go,
        LegacyProgrammingLanguageGroup.PHP,
        LegacyProgrammingLanguageGroup.Python,
        LegacyProgrammingLanguageGroup.Ruby,
    };

    /// <summary>
    /// Maps legacy groups to the normalized group enum. Unlike the legacy layout, JsaNet folds into
    /// CSharp here, while VBaspnet keeps its own group.
    /// </summary>
    private static readonly Dictionary<LegacyProgrammingLanguageGroup, ProgrammingLanguageGroup> _legacyLangGroupToLangGroup = new Dictionary<LegacyProgrammingLanguageGroup, ProgrammingLanguageGroup>
    {
        [LegacyProgrammingLanguageGroup.None] = ProgrammingLanguageGroup.None,
        [LegacyProgrammingLanguageGroup.Java] = ProgrammingLanguageGroup.Java,
        [LegacyProgrammingLanguageGroup.CSharp] = ProgrammingLanguageGroup.CSharp,
        [LegacyProgrammingLanguageGroup.VBaspnet] = ProgrammingLanguageGroup.VBaspnet,
        [LegacyProgrammingLanguageGroup.JsaNet] = ProgrammingLanguageGroup.CSharp,
        [LegacyProgrammingLanguageGroup.PHP] = ProgrammingLanguageGroup.PHP,
        [LegacyProgrammingLanguageGroup.JavaScript] = ProgrammingLanguageGroup.JavaScript,
        [LegacyProgrammingLanguageGroup.Python] = ProgrammingLanguageGroup.Python,
        [LegacyProgrammingLanguageGroup.ObjectiveC] = ProgrammingLanguageGroup.ObjectiveC,
        [LegacyProgrammingLanguageGroup.Swift] = ProgrammingLanguageGroup.Swift,
        [LegacyProgrammingLanguageGroup.CPlusPlus] = ProgrammingLanguageGroup.CPlusPlus,
        [LegacyProgrammingLanguageGroup.DataBaseSql] = ProgrammingLanguageGroup.DataBaseSql,
        [LegacyProgrammingLanguageGroup.Go] = ProgrammingLanguageGroup.Go,
        [LegacyProgrammingLanguageGroup.Kotlin] = ProgrammingLanguageGroup.Kotlin,
        [LegacyProgrammingLanguageGroup.Ruby] = ProgrammingLanguageGroup.Ruby,
        [LegacyProgrammingLanguageGroup.Solidity] = ProgrammingLanguageGroup.Solidity,
    };

    /// <summary>
    /// Maps a single language straight to its normalized group, with the same folding as the table
    /// above. JsaNet, DotNet and Aspx become CSharp, and Html and TypeScript become JavaScript.
    /// SandBox, Binary and All are absent and fall back to None.
    /// </summary>
    private static readonly Dictionary<ProgrammingLanguage, ProgrammingLanguageGroup> _langToLanguageGroup = new Dictionary<ProgrammingLanguage, ProgrammingLanguageGroup>
    {
        [ProgrammingLanguage.None] = ProgrammingLanguageGroup.None,
        [ProgrammingLanguage.DotNet] = ProgrammingLanguageGroup.CSharp,
        [ProgrammingLanguage.Php] = ProgrammingLanguageGroup.PHP,
        [ProgrammingLanguage.Java] = ProgrammingLanguageGroup.Java,
        [ProgrammingLanguage.Html] = ProgrammingLanguageGroup.JavaScript,
        [ProgrammingLanguage.JavaScript] = ProgrammingLanguageGroup.JavaScript,
        [ProgrammingLanguage.PlSql] = ProgrammingLanguageGroup.DataBaseSql,
        [ProgrammingLanguage.TSql] = ProgrammingLanguageGroup.DataBaseSql,
        [ProgrammingLanguage.MySql] = ProgrammingLanguageGroup.DataBaseSql,
        [ProgrammingLanguage.Aspx] = ProgrammingLanguageGroup.CSharp,
        [ProgrammingLanguage.C] = ProgrammingLanguageGroup.CPlusPlus,
        [ProgrammingLanguage.CPlusPlus] = ProgrammingLanguageGroup.CPlusPlus,
        [ProgrammingLanguage.ObjectiveC] = ProgrammingLanguageGroup.ObjectiveC,
        [ProgrammingLanguage.Swift] = ProgrammingLanguageGroup.Swift,
        [ProgrammingLanguage.Python] = ProgrammingLanguageGroup.Python,
        [ProgrammingLanguage.CSharp] = ProgrammingLanguageGroup.CSharp,
        [ProgrammingLanguage.VB] = ProgrammingLanguageGroup.VBaspnet,
        [ProgrammingLanguage.Go] = ProgrammingLanguageGroup.Go,
        [ProgrammingLanguage.Kotlin] = ProgrammingLanguageGroup.Kotlin,
        [ProgrammingLanguage.TypeScript] = ProgrammingLanguageGroup.JavaScript,
        [ProgrammingLanguage.Ruby] = ProgrammingLanguageGroup.Ruby,
        [ProgrammingLanguage.Solidity] = ProgrammingLanguageGroup.Solidity,
        [ProgrammingLanguage.JsaNet] = ProgrammingLanguageGroup.CSharp,
    };

    /// <summary>
    /// Union of the three SQL dialect flags. Any one SQL dialect stands for all three in
    /// GetPatternLanguages and GetAvailableLanguages.
    /// </summary>
    public static ProgrammingLanguages SqlLanguages = ProgrammingLanguages.PlSql | ProgrammingLanguages.TSql | ProgrammingLanguages.MySql;

    /// <summary>
    /// Returns true as soon as any one of Aspx, CSharp, DotNet or VB is set; other flags in the
    /// value do not affect the result. For example, Java|VB gives true.
    /// </summary>
    public static bool HasOnlyWindowsLanguages(this ProgrammingLanguages languages)
    {
        return languages.HasFlag(ProgrammingLanguages.Aspx) 
               || languages.HasFlag(ProgrammingLanguages.CSharp)
               || languages.HasFlag(ProgrammingLanguages.DotNet)
               || languages.HasFlag(ProgrammingLanguages.VB);
    }

    /// <summary>
    /// True when any listed flag is set, regardless of what else is present. The list includes
    /// Solidity, although Solidity's scanner type in the tables is Pygrep rather than PmTaint.
    /// </summary>
    public static bool HasPmTaintLanguage(this ProgrammingLanguages languageGroup)
    {
        return languageGroup.HasFlag(ProgrammingLanguages.Kotlin) ||
               languageGroup.HasFlag(ProgrammingLanguages.ObjectiveC) ||
               languageGroup.HasFlag(ProgrammingLanguages.Swift) ||
               languageGroup.HasFlag(ProgrammingLanguages.C) ||
               languageGroup.HasFlag(ProgrammingLanguages.CPlusPlus) ||
               languageGroup.HasFlag(ProgrammingLanguages.PlSql) ||
               languageGroup.HasFlag(ProgrammingLanguages.TSql) ||
               languageGroup.HasFlag(ProgrammingLanguages.Solidity) ||
               languageGroup.HasFlag(ProgrammingLanguages.MySql);
    }

    /// <summary>
    /// Expands the input with GetPatternLanguages, then tests each defined member on its own,
    /// because IsTaintLanguages on a whole mixed set would be false whenever one non-taint flag is
    /// present. Any flag outside the non-taint list survives, including SandBox and Binary.
    /// Example: Java|CPlusPlus expands to Java|CPlusPlus|C, Java is dropped, and the result is
    /// CPlusPlus|C.
    /// </summary>
    public static ProgrammingLanguages GetTaintLanguages(this ProgrammingLanguages languages, bool useJsTaintAnalysis)
    {
        var taintLanguages =  languages.GetPatternLanguages().GetValues()
            .Where(x => x.IsTaintLanguages())
            .Aggregate(ProgrammingLanguages.None, (current, language) => current | language);

        // Adds the web trio even when none of them was in the input. Without this they would
        // always be filtered out, since IsNonTaintLanguages lists all three.
        if (useJsTaintAnalysis)
        {
            taintLanguages |= ProgrammingLanguages.Html | ProgrammingLanguages.JavaScript | ProgrammingLanguages.TypeScript;
        }
        // Solidity is re-added from the original input. The result keeps it whenever the caller
        // passed it in, whatever the filtering above did.
        if (languages.HasFlag(ProgrammingLanguages.Solidity))
        {
            taintLanguages |= ProgrammingLanguages.Solidity;
        }
        return taintLanguages;
    }

    /// <summary>
    /// Starts from the union of the defined members set in the input, which drops bits that name no
    /// member. Each family rule then widens that union. One SQL dialect brings in all three, any
    /// C-family flag adds C, and JavaScript or TypeScript adds Html, JavaScript and TypeScript.
    /// Example: TSql|ObjectiveC becomes PlSql|TSql|MySql|ObjectiveC|C.
    /// </summary>
    public static ProgrammingLanguages GetPatternLanguages(this ProgrammingLanguages languages)
    {
        var taintLanguages = languages.GetValues()
            .Aggregate(ProgrammingLanguages.None, (current, language) => current | language);
        if (languages.IsSqlLanguages())
        {
            taintLanguages |= SqlLanguages;
        }

        if (languages.IsCLanguages())
        {
            taintLanguages |= ProgrammingLanguages.C;
        }

        if (languages.IsJavaScriptLanguages())
        {
            taintLanguages |= ProgrammingLanguages.Html | ProgrammingLanguages.JavaScript | ProgrammingLanguages.TypeScript;
        }
        return taintLanguages;
    }

    /// <summary>
    /// Unknown groups get the None group's array, a one-element array holding
    /// ProgrammingLanguage.None, so the result is never null or empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ProgrammingLanguage[] ToProgrammingLanguagesCollection(this LegacyProgrammingLanguageGroup languageGroup)
    {
        return _legacyLangGroupToLangMapping.TryGetValue(languageGroup, out ProgrammingLanguage[] languages) ? languages : _legacyLangGroupToLangMapping[LegacyProgrammingLanguageGroup.None];
    }

    /// <summary>
    /// Expands the group to its language array and ORs their flags. For example, DataBaseSql gives
    /// PlSql|MySql|TSql and CPlusPlus gives CPlusPlus|C.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ProgrammingLanguages ToProgrammingLanguages(this LegacyProgrammingLanguageGroup languageGroup)
    {
        return languageGroup.ToProgrammingLanguagesCollection().ToProgrammingLanguages();
    }

    /// <summary>
    /// Returns the legacy group for a language, falling back to the None group.
    /// SupportsDependenciesDownloading and ToLegacyProgrammingLanguageGroups both route languages
    /// through this method.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static LegacyProgrammingLanguageGroup ToProgrammingLanguageGroup(this ProgrammingLanguage language)
    {
        return _langToLegacyLangGroupMapping.TryGetValue(language, out LegacyProgrammingLanguageGroup group) ? group : _langToLegacyLangGroupMapping[ProgrammingLanguage.None];
    }

    /// <summary>
    /// Gets list of all available languages
    /// categorized into groups
    /// </summary>
    /// <param name="language">Used to determine the most important language
    /// usefull for Taint languages which should be sisplay dy default</param>
    public static ProgrammingLanguages GetAvailableLanguages(ProgrammingLanguage language)
    {
        // All three SQL dialects return the same SQL-only set, without the Html and JavaScript
        // flags that the default branch adds.
        switch (language)
        {
            case ProgrammingLanguage.PlSql:
            case ProgrammingLanguage.TSql:
            case ProgrammingLanguage.MySql:
                return SqlLanguages;
            default:
                // Builds the flag by shifting 1 by the language's numeric value. This requires
                // each ProgrammingLanguages bit position to equal the matching ProgrammingLanguage
                // number, and C# masks an int shift count to its low five bits.
                var p = (ProgrammingLanguages)(1 << (int)language);
                if (language.IsCLanguage())
                {
                    p |= ProgrammingLanguages.C;
                }
                // Every non-SQL language also gets the SQL dialects plus Html and JavaScript, but
                // not TypeScript. For example, Java yields Java|PlSql|TSql|MySql|Html|JavaScript,
                // and CPlusPlus also gains C.
                p |= SqlLanguages | ProgrammingLanguages.Html | ProgrammingLanguages.JavaScript;
                return p;
        }
    }

    public static bool IsSqlLanguage(this ProgrammingLanguage language)
    {
        switch (language)
        {
            case ProgrammingLanguage.PlSql:
            case ProgrammingLanguage.TSql:
            case ProgrammingLanguage.MySql:
                return true;
            default:
                return false;
        }
    }

    public static bool IsSqlLanguages(this ProgrammingLanguages languages)
    {
        return languages.HasFlag(ProgrammingLanguages.PlSql) ||
               languages.HasFlag(ProgrammingLanguages.TSql) ||
               languages.HasFlag(ProgrammingLanguages.MySql);
    }

    /// <summary>
    /// Unlike HasOnlyWindowsLanguages, this check leaves out Aspx, so Aspx alone returns false.
    /// </summary>
    public static bool HasWindowsDotNetLanguage(this ProgrammingLanguages languages)
    {
        return languages.HasFlag(ProgrammingLanguages.CSharp) || languages.HasFlag(ProgrammingLanguages.DotNet) || languages.HasFlag(ProgrammingLanguages.VB);
    }

    /// <summary>
    /// Enumerable.Contains throws ArgumentNullException for a null array, unlike the ToScanAppType
    /// and ToProgrammingLanguages overloads for arrays, which return None for null.
    /// </summary>
    public static bool HasWindowsDotNetLanguage(this LegacyProgrammingLanguageGroup[] languageGroups)
    {
        return languageGroups.Contains(LegacyProgrammingLanguageGroup.CSharp) || languageGroups.Contains(LegacyProgrammingLanguageGroup.VBaspnet);
    }

    /// <summary>
    /// True only when the JsaNet flag is set, whatever else is present.
    /// </summary>
    public static bool HasJsaDotNetLanguage(this ProgrammingLanguages languages)
    {
        return languages.HasFlag(ProgrammingLanguages.JsaNet);
    }

    public static bool HasJsaDotNetLanguage(this LegacyProgrammingLanguageGroup[] languageGroups)
    {
        return languageGroups.Contains(LegacyProgrammingLanguageGroup.JsaNet);
    }

    /// <summary>
    /// None counts as .NET here, so IsNonTaintLanguage(None) is true. DotNet and Aspx are not in
    /// the list and return false.
    /// </summary>
    public static bool IsDotNetLanguage(this ProgrammingLanguage language)
    {
        switch (language)
        {
            case ProgrammingLanguage.None:
            case ProgrammingLanguage.VB:
            case ProgrammingLanguage.CSharp:
            case ProgrammingLanguage.JsaNet:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Determines if the given programming language is a member of the C language family,
    /// including C, C++, and Objective-C.
    /// </summary>
    /// <param name="language">The programming language to evaluate.</param>
    /// <returns>True if the language is a C language variant; otherwise, false.</returns>
    public static bool IsCLanguage(this ProgrammingLanguage language)
    {
        switch (language)
        {
            case ProgrammingLanguage.C:
            case ProgrammingLanguage.CPlusPlus:
            case ProgrammingLanguage.ObjectiveC:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Determines if the specified set of programming languages includes any C language variant.
    /// </summary>
    /// <param name="languages">The set of programming languages to evaluate.</param>
    /// <returns>True if the set contains C, C++ or Objective-C; otherwise, false.</returns>
    public static bool IsCLanguages(this ProgrammingLanguages languages)
    {
        return languages.HasFlag(ProgrammingLanguages.ObjectiveC) || languages.HasFlag(ProgrammingLanguages.C) || languages.HasFlag(ProgrammingLanguages.CPlusPlus);
    }

    /// <summary>
    /// Determines if the specified ProgrammingLanguages flags include JavaScript or TypeScript.
    /// </summary>
    /// <param name="languages">The set of programming language flags to evaluate.</param>
    /// <returns>True if JavaScript or TypeScript is present; otherwise, false.</returns>
    public static bool IsJavaScriptLanguages(this ProgrammingLanguages languages)
    {
        return languages.HasFlag(ProgrammingLanguages.JavaScript) || languages.HasFlag(ProgrammingLanguages.TypeScript);
    }

    /// <summary>
    /// Covers the .NET set from IsDotNetLanguage plus the listed languages. Compared with the flags
    /// overload below, Solidity counts as non-taint here, while TypeScript, Html and DotNet do not.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsNonTaintLanguage(this ProgrammingLanguage language)
    {
        return language.IsDotNetLanguage() ||
               language switch
               {
                   ProgrammingLanguage.Php or ProgrammingLanguage.Java or ProgrammingLanguage.JavaScript or ProgrammingLanguage.Python or ProgrammingLanguage.Go or ProgrammingLanguage.Ruby or ProgrammingLanguage.Solidity => true,
                   _ => false,
               };
    }

    /// <summary>
    /// True if any listed flag is present, so a mixed set such as Java|Swift counts as non-taint as
    /// a whole. Solidity and Aspx are not in the list.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsNonTaintLanguages(this ProgrammingLanguages language)
    {
        return language.HasFlag(ProgrammingLanguages.CSharp)
               || language.HasFlag(ProgrammingLanguages.VB)
               || language.HasFlag(ProgrammingLanguages.DotNet)
               || language.HasFlag(ProgrammingLanguages.Java)
               || language.HasFlag(ProgrammingLanguages.Php)
               || language.HasFlag(ProgrammingLanguages.JavaScript)
               || language.HasFlag(ProgrammingLanguages.TypeScript)
               || language.HasFlag(ProgrammingLanguages.Html)
               || language.HasFlag(ProgrammingLanguages.Python)
               || language.HasFlag(ProgrammingLanguages.Ruby)
               || language.HasFlag(ProgrammingLanguages.Go)
               || language.HasFlag(ProgrammingLanguages.JsaNet);
    }

    /// <summary>
    /// Taint means no non-taint flag at all. It is therefore meaningful per flag, which is how
    /// GetTaintLanguages applies it; None and SandBox each give true.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsTaintLanguages(this ProgrammingLanguages languages)
    {
        return !IsNonTaintLanguages(languages);
    }

    /// <summary>
    /// Group-level list of non-taint groups. Solidity, None and every PmTaint group fall through to
    /// false, so IsTaintLanguage treats them as taint.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsNonTaintLanguage(this LegacyProgrammingLanguageGroup language)
    {
        return language switch
        {
            LegacyProgrammingLanguageGroup.PHP or LegacyProgrammingLanguageGroup.Java or LegacyProgrammingLanguageGroup.CSharp or LegacyProgrammingLanguageGroup.VBaspnet or LegacyProgrammingLanguageGroup.JavaScript or LegacyProgrammingLanguageGroup.Python or LegacyProgrammingLanguageGroup.Go or LegacyProgrammingLanguageGroup.Ruby or LegacyProgrammingLanguageGroup.JsaNet => true,
            _ => false,
        };
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsTaintLanguage(this LegacyProgrammingLanguageGroup language)
    {
        return !language.IsNonTaintLanguage();
    }

    /// <summary>
    /// Looks up the per-language table. Languages without an entry yield ScanAppType.None instead
    /// of throwing.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ScanAppType ToScanAppType(this ProgrammingLanguage language)
    {
        return _langToScanAppTypeMapping.TryGetValue(language, out ScanAppType type) ? type : ScanAppType.None;
    }

    /// <summary>
    /// Decides through the legacy group, so TypeScript and Html inherit JavaScript's support and C
    /// inherits CPlusPlus's lack of it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool SupportsDependenciesDownloading(this ProgrammingLanguage language)
    {
        return ToProgrammingLanguageGroup(language).SupportsDependenciesDownloading();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool SupportsDependenciesDownloading(this LegacyProgrammingLanguageGroup languageGroup)
    {
        return _languageGroupsThatSupportsDepsDownload.Contains(languageGroup);
    }

    /// <summary>
    /// Groups without an entry, notably None, give ScanAppType.None.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ScanAppType ToScanAppType(this LegacyProgrammingLanguageGroup languageGroup)
    {
        return _legacyLangGroupToScanAppTypeMapping.TryGetValue(languageGroup, out ScanAppType type) ? type : ScanAppType.None;
    }

    /// <summary>
    /// ORs each group's scanner type into one flags value. Example: [CSharp, Swift] gives
    /// CSharpWinOnly|PmTaint, and an empty array gives None.
    /// </summary>
    public static ScanAppType ToScanAppType(this LegacyProgrammingLanguageGroup[] languageGroups)
    {
        if (languageGroups == null)
        {
            return ScanAppType.None;
        }

        return languageGroups.Aggregate(ScanAppType.None, (current, languageGroup) => current | languageGroup.ToScanAppType());
    }

    /// <summary>
    /// Returns true if any listed scanner flag is set. A value holding only PmTaint returns false.
    /// Slither is checked here although no table in this class produces it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool HasNonTaintMainLanguage(this ScanAppType type)
    {
        return type.HasFlag(ScanAppType.Java)
               || type.HasFlag(ScanAppType.CSharpWinOnly)
               || type.HasFlag(ScanAppType.JsaNet)
               || type.HasFlag(ScanAppType.PHP)
               || type.HasFlag(ScanAppType.Python)
               || type.HasFlag(ScanAppType.JavaScript)
               || type.HasFlag(ScanAppType.Ruby)
               || type.HasFlag(ScanAppType.Pygrep)
               || type.HasFlag(ScanAppType.Slither)
               || type.HasFlag(ScanAppType.Go);
    }

    /// <summary>
    /// Walks every defined member and skips None explicitly, since HasFlag with a zero value is
    /// true for any input. Members missing from _langsToLangMapping add
    /// default(ProgrammingLanguage). The HashSet removes duplicates but promises no order.
    /// </summary>
    public static IEnumerable<ProgrammingLanguage> ToProgrammingLanguages(this ProgrammingLanguages languages)
    {
        var p = new HashSet<ProgrammingLanguage>();
        foreach (ProgrammingLanguages value in Enum.GetValues(typeof(ProgrammingLanguages)))
        {
            if (languages.HasFlag(value) && value != ProgrammingLanguages.None)
            {
                p.Add(_langsToLangMapping.GetValueOrDefault(value));
            }
        }

        // An empty result becomes {None}, so callers always receive at least one element.
        // ToLegacyProgrammingLanguageGroups relies on this for inputs without mapped members.
        if (p.Count == 0)
        {
            p.Add(ProgrammingLanguage.None);
        }

        return p;
    }

    /// <summary>
    /// Goes through legacy groups rather than _langToScanAppTypeMapping, and ORs each group's
    /// scanner type. Example: TypeScript|C gives groups JavaScript and CPlusPlus, so the result is
    /// JavaScript|PmTaint. ProgrammingLanguages.None produces no groups and returns
    /// ScanAppType.None.
    /// </summary>
    public static ScanAppType ToScanAppType(this ProgrammingLanguages languages)
    {
        var languageGroups = languages.ToLegacyProgrammingLanguageGroups();
        return languageGroups.Aggregate(ScanAppType.None, (current, group) => current | group.ToScanAppType());
    }

    /// <summary>
    /// None short-circuits to an empty sequence. Any other input goes through
    /// ToProgrammingLanguages, which never returns empty, and maps each language to its group, with
    /// Distinct merging languages of the same group. SandBox becomes the None group.
    /// </summary>
    public static IEnumerable<LegacyProgrammingLanguageGroup> ToLegacyProgrammingLanguageGroups(this ProgrammingLanguages languages)
    {
        return languages == ProgrammingLanguages.None ? [] : languages.ToProgrammingLanguages().Select(x => ToProgrammingLanguageGroup(x)).Distinct();
    }

    /// <summary>
    /// Checks if the provided programming languages only include SQL languages.
    /// </summary>
    /// <param name="languages">The programming languages to check.</param>
    public static bool IsOnlySqlLanguages(this ProgrammingLanguages languages)
    {
        // Exactly one distinct group must remain. PlSql|MySql gives {DataBaseSql} and true,
        // TSql|Java gives two groups and false, and ProgrammingLanguages.None gives no groups and
        // false.
        var groups = languages.ToLegacyProgrammingLanguageGroups().ToList();
        return groups.Count == 1 && groups.First() == LegacyProgrammingLanguageGroup.DataBaseSql;
    }

    /// <summary>
    /// Converts a collection of legacy programming language groups to a combined programming languages enumeration.
    /// </summary>
    /// <param name="languagesCollection">An array of legacy programming language groups to convert.</param>
    /// <returns>A combined programming languages enumeration representing the given language groups.</returns>
    public static ProgrammingLanguages ToProgrammingLanguages(this LegacyProgrammingLanguageGroup[] languagesCollection)
    {
        // Example: [JavaScript, DataBaseSql] becomes JavaScript|TypeScript|PlSql|MySql|TSql, while
        // a null or empty array gives None.
        if (languagesCollection == null)
        {
            return ProgrammingLanguages.None;
        }

        return languagesCollection.Aggregate(ProgrammingLanguages.None, (current, languageGroup) => current | languageGroup.ToProgrammingLanguages());
    }

    public static ProgrammingLanguages ToProgrammingLanguages(this ProgrammingLanguage[] languagesCollection)
    {
        if (languagesCollection == null)
        {
            return ProgrammingLanguages.None;
        }

        // Without All, each language maps through _langToLangsMapping, and unmapped values
        // contribute default(ProgrammingLanguages).
        if (!languagesCollection.Contains(ProgrammingLanguage.All))
        {
            return languagesCollection.Aggregate(ProgrammingLanguages.None, (current, language) => current | _langToLangsMapping.GetValueOrDefault(language));
        }

        // Casting -1 sets every bit, so GetValues returns every defined member and their union is
        // every defined language flag. This is why an array containing All differs from the
        // single-value overload, where All maps to None.
        return ((ProgrammingLanguages)(-1)).GetValues().Aggregate(ProgrammingLanguages.None, (current, language) => current | language);
    }

    /// <summary>
    /// A lone All or an unmapped language gives ProgrammingLanguages.None.
    /// </summary>
    public static ProgrammingLanguages ToProgrammingLanguages(this ProgrammingLanguage language)
    {
        return ProgrammingLanguages.None | _langToLangsMapping.GetValueOrDefault(language);
    }

    /// <summary>
    /// Returns every defined member whose bits are all present in the value. The zero-valued member
    /// passes HasFlag for any input, so aggregating callers OR it in harmlessly, while
    /// ToProgrammingLanguages excludes None explicitly.
    /// </summary>
    public static IEnumerable<ProgrammingLanguages> GetValues(this ProgrammingLanguages flagsEnum)
    {
        return Enum.GetValues(flagsEnum.GetType()).Cast<ProgrammingLanguages>().Where(x => flagsEnum.HasFlag(x));
    }

    /// <summary>
    /// Same member test as the ProgrammingLanguages overload, applied to ScanAppType.
    /// </summary>
    public static IEnumerable<ScanAppType> GetValues(this ScanAppType flagsEnum)
    {
        return Enum.GetValues(flagsEnum.GetType()).Cast<ScanAppType>().Where(x => flagsEnum.HasFlag(x));
    }

    /// <summary>
    /// Unknown groups give ProgrammingLanguageGroup.None. JsaNet becomes CSharp here, although it
    /// is a separate legacy group.
    /// </summary>
    public static ProgrammingLanguageGroup ToProgrammingLanguageGroup(this LegacyProgrammingLanguageGroup languageGroup)
    {
        return _legacyLangGroupToLangGroup.GetValueOrDefault(languageGroup, ProgrammingLanguageGroup.None);
    }

    /// <summary>
    /// Maps straight from the language without passing through the legacy group. SandBox, Binary
    /// and All fall back to ProgrammingLanguageGroup.None.
    /// </summary>
    public static ProgrammingLanguageGroup ToProgrammingLanguageNormalizedGroup(this ProgrammingLanguage language)
    {
        return _langToLanguageGroup.GetValueOrDefault(language, ProgrammingLanguageGroup.None);
    }
}
