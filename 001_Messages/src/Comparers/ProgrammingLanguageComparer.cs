/*
 * Orders programming languages by a fixed rank: the listed languages sorted by enum name, with any
 * language outside the list ranked after all of them.
 */
using System.Collections.Generic;
using System.Linq;
using Messages.DataContracts.PmTaint;

namespace Messages.Comparers
{
    /// <remarks> Is immutable, so can be used as singleton </remarks>
    public sealed class ProgrammingLanguageComparer : IComparer<ProgrammingLanguage>, System.Collections.IComparer
    {
        /// <summary>
        /// Sorted alphabetically by name, so C comes before Go and Compare(Go, C) returns 1.
        /// </summary>
        public static readonly IList<ProgrammingLanguage> Order = new List<ProgrammingLanguage>
        {
            ProgrammingLanguage.Java,
            ProgrammingLanguage.Kotlin,
            ProgrammingLanguage.CSharp,
            ProgrammingLanguage.JsaNet,
            ProgrammingLanguage.VB,
            ProgrammingLanguage.Php,
            ProgrammingLanguage.JavaScript,
            ProgrammingLanguage.Python,
            ProgrammingLanguage.ObjectiveC,
            ProgrammingLanguage.Swift,
            ProgrammingLanguage.C,
            ProgrammingLanguage.CPlusPlus,
            ProgrammingLanguage.Go,
            ProgrammingLanguage.TSql,
            ProgrammingLanguage.PlSql,
            ProgrammingLanguage.MySql,
            ProgrammingLanguage.TypeScript,
        }.OrderBy(x => x.ToString()).ToList();

        /// <summary>
        /// Caches each language's index in Order so that Compare needs no list search.
        /// </summary>
        private static readonly IDictionary<ProgrammingLanguage, int> OrderDict = Order.ToDictionary(p => p, p => Order.IndexOf(p));

        public int Compare(ProgrammingLanguage x, ProgrammingLanguage y)
        {
            // Unlisted languages get int.MaxValue, so they tie with each other and follow every
            // listed one.
            if (!OrderDict.TryGetValue(x, out int xi)) xi = int.MaxValue;
            if (!OrderDict.TryGetValue(y, out int yi)) yi = int.MaxValue;

            if (xi == yi) return 0;
            return xi > yi ? 1 : -1;
        }

        /// <summary>
        /// Unboxes both arguments, so they must be boxed ProgrammingLanguage values.
        /// </summary>
        int System.Collections.IComparer.Compare(object x, object y) => Compare((ProgrammingLanguage)x, (ProgrammingLanguage)y);
    }
}
