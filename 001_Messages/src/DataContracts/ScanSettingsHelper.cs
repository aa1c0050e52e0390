/*
 * Reduces a list of skip paths to a minimal set by removing duplicates and any entry that begins
 * with another entry, ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using Utilities.Common.Extensions;

namespace Messages.DataContracts
{
   public static class ScanSettingsHelper
   {
      public static IReadOnlyCollection<string> OptimizeSkipFilesFolders(IEnumerable<string> skipFilesFolders)
      {
         /* remove redundants */
         var temp = skipFilesFolders.OrEmpty()
                                    .Select(x => x.AsPath().CutFirstTrailingSlash())
                                    .Distinct()
                                    .OrderByDescending(x => x)
                                    .ToList();


         /*
          * Example:
          *   a/b/c
          *   a/b
          *   a/d
          *  after remove redundants, it has
          *    a/b/c    remove (a/b is prefix for a/b/c)
          *    a/b      skip
          *    a/d      skip
          */

         for (int i = 0; i < temp.Count; ++i)
         {
            var current = temp[i];
            // Sorting in descending order puts a/b after a/b/c, so each entry only needs checking
            // against the entries that follow it.
            for (int j = i + 1; j < temp.Count; ++j)
            {
               if (current.OrdinalIgnoreCaseStartsWith(temp[j]))
               {
                  // Decrementing i makes the loop revisit the same index, which now holds the next
                  // entry.
                  temp.RemoveAt(i--);
                  break;
               }
            }
         }

         return temp;
      }
   }
}
