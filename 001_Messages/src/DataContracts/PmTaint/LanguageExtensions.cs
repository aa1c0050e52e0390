/*
 * Classifies programming languages for scan planning: which of them go to taint analysis, which
 * language flags a taint or pattern-matching run covers, which ScanAppType handles each, and which
 * can download dependencies. Single-language answers go through LanguageGroupExtensions, which
 * turns a language into its group before the group tables here are consulted. Flag sets are built
 * by shifting 1 by a ProgrammingLanguage value, so each ProgrammingLanguages flag must sit at the
 * bit number equal to its language's value.
 */
using AI.Domain.ScanSettings.Enums;
using Messages.AI3.ScanParameters;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Messages.Extensions;

namespace Messages.DataContracts.PmTaint
{
    public static class LanguageExtensions
    {
        /// <summary>
        /// Combined flag for the three SQL dialects; it is part of every set GetTaintLanguages and
        /// GetPatternLanguages return.
        /// </summary>
        public static readonly ProgrammingLanguages SqlLanguages 
            = ProgrammingLanguages.PlSql | ProgrammingLanguages.TSql | ProgrammingLanguages.MySql;

        /// <summary>
        /// Builds the flags for a taint run. Example with Go: not SQL, so start with SQL and Html;
        /// Go is a taint language, so its own bit is added; it is not C-like; it is not JavaScript,
        /// so JavaScript and TypeScript are added. Java gets no own bit because it is a non-taint
        /// language.
        /// </summary>
        public static ProgrammingLanguages GetTaintLanguages(ProgrammingLanguage language)
        {
            // SQL input returns just the three SQL flags, leaving out Html and JavaScript.
            if (IsSqlLanguage(language))
                return SqlLanguages;

            ProgrammingLanguages res = SqlLanguages | ProgrammingLanguages.Html;

            if (IsTaintLanguage(language))
                res |= (ProgrammingLanguages)(1 << (int)language);

            // ObjectiveC and CPlusPlus also pull in the C flag.
            if (IsCLanguage(language))
                res |= ProgrammingLanguages.C;

            // For JavaScript or TypeScript input these two flags are left out, while Html and SQL
            // remain.
            if (!IsJavaScriptLanguage(language))
                res |= ProgrammingLanguages.JavaScript | ProgrammingLanguages.TypeScript;

            return res;
        }

        /// <summary>
        /// Unlike GetTaintLanguages, every non-SQL language keeps its own bit; e.g. Java yields
        /// Java plus SQL, Html, JavaScript and TypeScript.
        /// </summary>
        public static ProgrammingLanguages GetPatternLanguages(ProgrammingLanguage language)
        {
            if (IsSqlLanguage(language))
                return SqlLanguages;

            var res = (ProgrammingLanguages)(1 << (int)language);
            
            if (IsCLanguage(language))
                res |= ProgrammingLanguages.C;

            return res | SqlLanguages | ProgrammingLanguages.Html
                        | ProgrammingLanguages.JavaScript | ProgrammingLanguages.TypeScript;
        }

        public static bool IsSqlLanguage(this ProgrammingLanguage language)
            => language == ProgrammingLanguage.PlSql
            || language == ProgrammingLanguage.TSql
            || language == ProgrammingLanguage.MySql;

        public static bool IsDotNetLanguage(this ProgrammingLanguage language) 
            => language == ProgrammingLanguage.CSharp
            || language == ProgrammingLanguage.DotNet
            || language == ProgrammingLanguage.VB;

        /// <summary>
        /// Only ObjectiveC and CPlusPlus count here; plain C does not.
        /// </summary>
        public static bool IsCLanguage(this ProgrammingLanguage language) 
            => language == ProgrammingLanguage.ObjectiveC 
                || language == ProgrammingLanguage.CPlusPlus;

        public static bool IsJavaScriptLanguage(this ProgrammingLanguage language) 
            => language == ProgrammingLanguage.JavaScript || language == ProgrammingLanguage.TypeScript;

        /// <summary>
        /// The three .NET languages, Java, Php, JavaScript, TypeScript and Python are non-taint;
        /// every other value, None included, is treated as taint by IsTaintLanguage.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNonTaintLanguage(this ProgrammingLanguage language) 
            => language.IsDotNetLanguage()
                || language == ProgrammingLanguage.Java
                || language == ProgrammingLanguage.Php
                || language == ProgrammingLanguage.JavaScript
                || language == ProgrammingLanguage.TypeScript
                || language == ProgrammingLanguage.Python;

        /// <summary>
        /// Bulk of security flaws that we catching happen when the taint analysis is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsTaintLanguage(this ProgrammingLanguage language) => !language.IsNonTaintLanguage();

        /// <summary>
        /// Group-level form of the check above; Html counts as taint by language, yet its
        /// JavaScript group is non-taint here, and any other group, None included, gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsNonTaintLanguage(this ProgrammingLanguageGroup language)
            => language == ProgrammingLanguageGroup.CSharp
                || language == ProgrammingLanguageGroup.VB
                || language == ProgrammingLanguageGroup.Java
                || language == ProgrammingLanguageGroup.Php
                || language == ProgrammingLanguageGroup.JavaScript
                || language == ProgrammingLanguageGroup.Python;

        /// <summary>
        /// Groups not listed here, None among them, map to ScanAppType.None. VB shares
        /// CSharpWinOnly with CSharp; the six remaining groups all go to PmTaint.
        /// </summary>
        private static readonly Dictionary<ProgrammingLanguageGroup, ScanAppType> _langGroupToScanAppTypeMapping = new Dictionary<ProgrammingLanguageGroup, ScanAppType>
            {
                { ProgrammingLanguageGroup.Java, ScanAppType.Java },
                { ProgrammingLanguageGroup.CSharp, ScanAppType.CSharpWinOnly },
                { ProgrammingLanguageGroup.VB, ScanAppType.CSharpWinOnly },
                { ProgrammingLanguageGroup.Php, ScanAppType.PHP },
                { ProgrammingLanguageGroup.JavaScript, ScanAppType.JavaScript },
                { ProgrammingLanguageGroup.Python, ScanAppType.Python },
                { ProgrammingLanguageGroup.ObjectiveC, ScanAppType.PmTaint },
                { ProgrammingLanguageGroup.Swift, ScanAppType.PmTaint },
                { ProgrammingLanguageGroup.C, ScanAppType.PmTaint },
                { ProgrammingLanguageGroup.SQL, ScanAppType.PmTaint },
                { ProgrammingLanguageGroup.Go, ScanAppType.PmTaint },
                { ProgrammingLanguageGroup.Kotlin, ScanAppType.PmTaint }
            };
            
        /// <summary>
        /// Two lookups: language to group, then group to ScanAppType; e.g. Aspx gives CSharp then
        /// CSharpWinOnly, and Html gives JavaScript then ScanAppType.JavaScript.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ScanAppType ToScanAppType(this ProgrammingLanguage language) 
            => LanguageGroupExtensions.ToProgrammingLanguageGroup(language).ToScanAppType();

        /// <summary>
        /// JavaScript and the PmTaint groups are absent, so they report no dependency download.
        /// </summary>
        private static readonly HashSet<ProgrammingLanguageGroup> _languageGroupsThatSupportsDepsDownload = new HashSet<ProgrammingLanguageGroup>
        {
            ProgrammingLanguageGroup.Java,
            ProgrammingLanguageGroup.CSharp,
            ProgrammingLanguageGroup.VB,
            ProgrammingLanguageGroup.Python,
            ProgrammingLanguageGroup.Php,
        };

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SupportsDependenciesDownloading(this ProgrammingLanguage language)
            => LanguageGroupExtensions.ToProgrammingLanguageGroup(language).SupportsDependenciesDownloading();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SupportsDependenciesDownloading(this ProgrammingLanguageGroup languageGroup) 
            => _languageGroupsThatSupportsDepsDownload.Contains(languageGroup);

        /// <summary>
        /// Missing groups give ScanAppType.None instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ScanAppType ToScanAppType(this ProgrammingLanguageGroup languageGroup) 
            => _langGroupToScanAppTypeMapping.TryGetValue(languageGroup, out var val) ? val : ScanAppType.None;
                
        /// <summary>
        /// Check if project type has language that doesn't support AST engine
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasNonTaintMainLanguage(this ScanAppType type)
            => type == ScanAppType.None
                || type.HasFlag(ScanAppType.Java)
                || type.HasFlag(ScanAppType.CSharpWinOnly)
                || type.HasFlag(ScanAppType.PHP)
                || type.HasFlag(ScanAppType.Python)
                || type.HasFlag(ScanAppType.JavaScript);
    }
}
