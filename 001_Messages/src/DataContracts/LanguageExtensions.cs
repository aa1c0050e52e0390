/*
 * Maps programming languages and language groups to the analysis they use: a set of related
 * language flags, a ScanAppType, and whether dependencies can be downloaded. Most answers come
 * from the three private lookup tables at the end, which must stay aligned with the hard-coded
 * checks above them; for example, the languages that IsUsedMainNonTaintLanguage accepts are
 * exactly those whose table entries are not PmTaint. Lookups that miss fall back to
 * ScanAppType.None or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts
{
    public static class LanguageExtensions
    {
        /// <summary>
        /// An SQL dialect sees only the three SQL flags; any other language gets its own flag plus
        /// all SQL flags, Html and JavaScript, and ObjectiveC or CPlusPlus also get C.
        /// </summary>
        public static ProgrammingLanguages GetAvailableLanguages(ProgrammingLanguage language)
        {
            if (IsSqlLanguage(language))
            {
                return SqlLanguages;
            }

            // The flag is found by shifting 1 left by the enum value, so ProgrammingLanguages bit
            // positions must match ProgrammingLanguage values; a language with value 3 becomes
            // flag value 8.
            var currLang = (ProgrammingLanguages)(1 << (int) language);

            if (IsCLanguage(language))
            {
                currLang |= ProgrammingLanguages.C;
            }

            return currLang | SqlLanguages | ProgrammingLanguages.Html | ProgrammingLanguages.JavaScript;
        }

        /// <summary>
        /// Shared by GetAvailableLanguages both as the whole result for SQL input and as an
        /// addition for every other language.
        /// </summary>
        public static ProgrammingLanguages SqlLanguages = ProgrammingLanguages.PlSql | ProgrammingLanguages.TSql | ProgrammingLanguages.MySql;

        public static bool IsSqlLanguage(this ProgrammingLanguage language)
        {
            return language == ProgrammingLanguage.PlSql
                   || language == ProgrammingLanguage.TSql
                   || language == ProgrammingLanguage.MySql;
        }

        public static bool IsDotNetLanguage(this ProgrammingLanguage language)
        {
            return language == ProgrammingLanguage.CSharp
                   || language == ProgrammingLanguage.DotNet // to make project-language CSharp == 0 because ProgrammingLanguage.DotNet == 0
                   || language == ProgrammingLanguage.VB;
        }

        /// <summary>
        /// ProgrammingLanguage.C itself is not included; GetAvailableLanguages still gives C its
        /// own bit through the shift.
        /// </summary>
        public static bool IsCLanguage(this ProgrammingLanguage language)
        {
            return language == ProgrammingLanguage.ObjectiveC || language == ProgrammingLanguage.CPlusPlus;
        }

        /// <summary>
        /// Accepts the .NET languages, Java, Php and JavaScript, the same languages that
        /// _langToScanAppTypeMapping sends to a type other than PmTaint.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsUsedMainNonTaintLanguage(this ProgrammingLanguage language)
        {
            return language.IsDotNetLanguage()
                || language == ProgrammingLanguage.Java
                || language == ProgrammingLanguage.Php
                || language == ProgrammingLanguage.JavaScript;
        }

        /// <summary>
        /// Group version of the check above; its five groups are the same ones listed in
        /// _languageGroupsThatSupportsDepsDownload.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsUsedMainNonTaintLanguage(this ProgrammingLanguageGroup language)
        {
            return language == ProgrammingLanguageGroup.CSharp
                || language == ProgrammingLanguageGroup.VB
                || language == ProgrammingLanguageGroup.Java
                || language == ProgrammingLanguageGroup.Php
                || language == ProgrammingLanguageGroup.JavaScript;
        }

        /// <summary>
        /// Each branch is a factory, so only the chosen one runs. For example, Go calls pmtaint,
        /// while a group outside the twelve listed cases calls def.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T GetObjectOfLanguageGroup<T>(ProgrammingLanguageGroup languageGroup,
                                                    Func<T> java,
                                                    Func<T> csharp,
                                                    Func<T> vb,
                                                    Func<T> php,
                                                    Func<T> js,
                                                    Func<T> pmtaint,
                                                    Func<T> def)
        {
            switch (languageGroup)
            {
                case ProgrammingLanguageGroup.Java: return java();
                case ProgrammingLanguageGroup.CSharp: return csharp();
                case ProgrammingLanguageGroup.VB: return vb();
                case ProgrammingLanguageGroup.Php: return php();
                case ProgrammingLanguageGroup.JavaScript: return js();
                case ProgrammingLanguageGroup.Python:
                case ProgrammingLanguageGroup.ObjectiveC:
                case ProgrammingLanguageGroup.Swift:
                case ProgrammingLanguageGroup.CAndCPlusPlus:
                case ProgrammingLanguageGroup.Go:
                case ProgrammingLanguageGroup.Kotlin:
                case ProgrammingLanguageGroup.Sql: return pmtaint();
                default: return def();
            }
        }

        /// <summary>
        /// Languages missing from _langToScanAppTypeMapping yield ScanAppType.None.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ScanAppType ToScanAppType(this ProgrammingLanguage language)
        {
            return _langToScanAppTypeMapping.TryGetValue(language, out var type) ? type : ScanAppType.None;
        }

        /// <summary>
        /// Converts the language to its group through LanguageGroupExtensions, then defers to the
        /// group overload below.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SupportsDependenciesDownloading(this ProgrammingLanguage language)
        {
            return Enums.Extensions.LanguageGroupExtensions.ToProgrammingLanguageGroup(language).SupportsDependenciesDownloading();
        }

        /// <summary>
        /// True only for the five groups in _languageGroupsThatSupportsDepsDownload; every group
        /// that maps to PmTaint returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool SupportsDependenciesDownloading(this ProgrammingLanguageGroup languageGroup)
        {
            return _languageGroupsThatSupportsDepsDownload.Contains(languageGroup);
        }

        /// <summary>
        /// Groups missing from _langGroupToScanAppTypeMapping yield ScanAppType.None.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ScanAppType ToScanAppType(this ProgrammingLanguageGroup languageGroup)
        {
            return _langGroupToScanAppTypeMapping.TryGetValue(languageGroup, out var type) ? type : ScanAppType.None;
        }

        /// <summary>
        /// ScanAppType.None also counts as having a non-taint main language, next to the four flags
        /// checked below.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HasNonTaintMainLanguage(this ScanAppType type)
        {
            // HasFlag accepts combined values, so Java | PmTaint also returns true.
            return type == ScanAppType.None
                   || type.HasFlag(ScanAppType.Java)
                   || type.HasFlag(ScanAppType.CSharpWinOnly)
                   || type.HasFlag(ScanAppType.PHP)
                   || type.HasFlag(ScanAppType.JavaScript);
        }

        /// <summary>
        /// CSharp and VB share CSharpWinOnly; the seven groups that GetObjectOfLanguageGroup sends
        /// to pmtaint all map to PmTaint here.
        /// </summary>
        private static readonly Dictionary<ProgrammingLanguageGroup, ScanAppType> _langGroupToScanAppTypeMapping = new Dictionary<ProgrammingLanguageGroup, ScanAppType>
        {
            [ProgrammingLanguageGroup.Php] = ScanAppType.PHP,
            [ProgrammingLanguageGroup.Java] = ScanAppType.Java,
            [ProgrammingLanguageGroup.CSharp] = ScanAppType.CSharpWinOnly,
            [ProgrammingLanguageGroup.VB] = ScanAppType.CSharpWinOnly,
            [ProgrammingLanguageGroup.JavaScript] = ScanAppType.JavaScript,
            [ProgrammingLanguageGroup.Python] = ScanAppType.PmTaint,
            [ProgrammingLanguageGroup.Swift] = ScanAppType.PmTaint,
            [ProgrammingLanguageGroup.ObjectiveC] = ScanAppType.PmTaint,
            [ProgrammingLanguageGroup.CAndCPlusPlus] = ScanAppType.PmTaint,
            [ProgrammingLanguageGroup.Sql] = ScanAppType.PmTaint,
            [ProgrammingLanguageGroup.Go] = ScanAppType.PmTaint,
            [ProgrammingLanguageGroup.Kotlin] = ScanAppType.PmTaint
        };

        /// <summary>
        /// Finer-grained than the group table: DotNet joins CSharp and VB, and C, CPlusPlus and the
        /// three SQL dialects each collapse to PmTaint.
        /// </summary>
        private static readonly Dictionary<ProgrammingLanguage, ScanAppType> _langToScanAppTypeMapping = new Dictionary<ProgrammingLanguage, ScanAppType>
        {
            [ProgrammingLanguage.Php] = ScanAppType.PHP,
            [ProgrammingLanguage.Java] = ScanAppType.Java,
            [ProgrammingLanguage.CSharp] = ScanAppType.CSharpWinOnly,
            [ProgrammingLanguage.VB] = ScanAppType.CSharpWinOnly,
            [ProgrammingLanguage.DotNet] = ScanAppType.CSharpWinOnly,
            [ProgrammingLanguage.JavaScript] = ScanAppType.JavaScript,
            [ProgrammingLanguage.Python] = ScanAppType.PmTaint,
            [ProgrammingLanguage.Swift] = ScanAppType.PmTaint,
            [ProgrammingLanguage.ObjectiveC] = ScanAppType.PmTaint,
            [ProgrammingLanguage.C] = ScanAppType.PmTaint,
            [ProgrammingLanguage.CPlusPlus] = ScanAppType.PmTaint,
            [ProgrammingLanguage.PlSql] = ScanAppType.PmTaint,
            [ProgrammingLanguage.TSql] = ScanAppType.PmTaint,
            [ProgrammingLanguage.MySql] = ScanAppType.PmTaint,
            [ProgrammingLanguage.Go] = ScanAppType.PmTaint,
            [ProgrammingLanguage.Kotlin] = ScanAppType.PmTaint
        };

        /// <summary>
        /// Read only by SupportsDependenciesDownloading; adding a group here makes it return true
        /// for that group and for each language whose group it is.
        /// </summary>
        private static readonly HashSet<ProgrammingLanguageGroup> _languageGroupsThatSupportsDepsDownload = new HashSet<ProgrammingLanguageGroup>
        {
            ProgrammingLanguageGroup.CSharp,
            ProgrammingLanguageGroup.VB,
            ProgrammingLanguageGroup.Java,
            ProgrammingLanguageGroup.Php,
            ProgrammingLanguageGroup.JavaScript
        };
    }
}
