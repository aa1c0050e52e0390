/*
 * Converts between single programming languages and the language groups they belong to, using two
 * static lookup tables, one per direction. The tables are not mirror images: DotNet and Aspx map
 * to the CSharp group and Html to the JavaScript group, yet expanding those groups yields only
 * CSharp, or JavaScript and TypeScript. Any value missing from a table falls back to its None
 * entry rather than throwing.
 */
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.PmTaint;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Messages.DataContracts.Enums.Extensions
{
    /// <summary>
    /// Both methods below only read the tables, which are filled once when the type is initialized.
    /// </summary>
    public static class LanguageGroupExtensions
    {
        /// <summary>
        /// Group-to-members table. Each array is created once and handed out as is, so a caller
        /// that writes into a returned array changes what later calls return.
        /// </summary>
        private static readonly Dictionary<ProgrammingLanguageGroup, ProgrammingLanguage[]> _langGroupToLangMapping 
            = new Dictionary<ProgrammingLanguageGroup, ProgrammingLanguage[]>
            {
                { ProgrammingLanguageGroup.None, new[] { ProgrammingLanguage.None } },
                { ProgrammingLanguageGroup.Java, new[] { ProgrammingLanguage.Java } },
                { ProgrammingLanguageGroup.CSharp, new[] { ProgrammingLanguage.CSharp } },
                { ProgrammingLanguageGroup.VB, new[] { ProgrammingLanguage.VB } },
                { ProgrammingLanguageGroup.Php, new [] { ProgrammingLanguage.Php } },
                { ProgrammingLanguageGroup.JavaScript, new[] { ProgrammingLanguage.JavaScript, ProgrammingLanguage.TypeScript } },
                { ProgrammingLanguageGroup.Python, new[] { ProgrammingLanguage.Python } },
                { ProgrammingLanguageGroup.ObjectiveC, new[] { ProgrammingLanguage.ObjectiveC } },
                { ProgrammingLanguageGroup.Swift, new[] { ProgrammingLanguage.Swift } },
                { ProgrammingLanguageGroup.C, new[] { ProgrammingLanguage.CPlusPlus, ProgrammingLanguage.C } },
                { ProgrammingLanguageGroup.SQL, new[]
                        {
                            ProgrammingLanguage.PlSql, ProgrammingLanguage.MySql, ProgrammingLanguage.TSql 
                        }
                    },
                { ProgrammingLanguageGroup.Go, new[] { ProgrammingLanguage.Go } },
                { ProgrammingLanguageGroup.Kotlin, new[] { ProgrammingLanguage.Kotlin } },
            };

        /// <summary>
        /// Unknown groups resolve to the None entry, so the result is never null; for example the C
        /// group yields CPlusPlus then C, in that order.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ProgrammingLanguage[] ToProgrammingLanguages(this ProgrammingLanguageGroup languageGroup) 
            => _langGroupToLangMapping.TryGetValue(languageGroup, out var val) 
                ? val 
                : _langGroupToLangMapping[ProgrammingLanguageGroup.None];

        /// <summary>
        /// Member-to-group table. Several languages share one group, e.g. MySql, TSql and PlSql all
        /// map to SQL, and DotNet, Aspx and Html appear only in this direction.
        /// </summary>
        private static readonly Dictionary<ProgrammingLanguage, ProgrammingLanguageGroup> _langToLangGroupMapping
            = new Dictionary<ProgrammingLanguage, ProgrammingLanguageGroup>
            {
                { ProgrammingLanguage.None, ProgrammingLanguageGroup.None },
                { ProgrammingLanguage.Java, ProgrammingLanguageGroup.Java },
                { ProgrammingLanguage.DotNet, ProgrammingLanguageGroup.CSharp },
                { ProgrammingLanguage.CSharp, ProgrammingLanguageGroup.CSharp },
                { ProgrammingLanguage.Aspx, ProgrammingLanguageGroup.CSharp },
                { ProgrammingLanguage.VB, ProgrammingLanguageGroup.VB },
                { ProgrammingLanguage.Php, ProgrammingLanguageGroup.Php },
                { ProgrammingLanguage.JavaScript, ProgrammingLanguageGroup.JavaScript },
                { ProgrammingLanguage.TypeScript, ProgrammingLanguageGroup.JavaScript },
                { ProgrammingLanguage.Html, ProgrammingLanguageGroup.JavaScript },
                { ProgrammingLanguage.Python, ProgrammingLanguageGroup.Python },
                { ProgrammingLanguage.ObjectiveC, ProgrammingLanguageGroup.ObjectiveC },
                { ProgrammingLanguage.Swift, ProgrammingLanguageGroup.Swift },
                { ProgrammingLanguage.C, ProgrammingLanguageGroup.C },
                { ProgrammingLanguage.CPlusPlus, ProgrammingLanguageGroup.C },
                { ProgrammingLanguage.MySql, ProgrammingLanguageGroup.SQL },
                { ProgrammingLanguage.TSql, ProgrammingLanguageGroup.SQL },
                { ProgrammingLanguage.PlSql, ProgrammingLanguageGroup.SQL },
                { ProgrammingLanguage.Go, ProgrammingLanguageGroup.Go },
                { ProgrammingLanguage.Kotlin, ProgrammingLanguageGroup.Kotlin },
            };

        /// <summary>
        /// A language absent from the table maps to ProgrammingLanguageGroup.None instead of
        /// throwing; for example Html returns the JavaScript group, which
        /// LanguageExtensions.ToScanAppType then turns into ScanAppType.JavaScript.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ProgrammingLanguageGroup ToProgrammingLanguageGroup(this ProgrammingLanguage language)
            => _langToLangGroupMapping.TryGetValue(language, out var val) 
                ? val 
                : _langToLangGroupMapping[ProgrammingLanguage.None];
    }
}
