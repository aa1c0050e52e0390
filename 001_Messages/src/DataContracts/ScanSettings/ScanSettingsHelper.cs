/*
 * Normalizes a list of files and folders to skip, and picks the per-analyzer settings object in
 * ScanSettings that matches a scan application type. Both helpers keep no state of their own.
 */
using System.Collections.Generic;
using System.Linq;
using AI.Common;
using AI.Common.PathUtils;
using JetBrains.Annotations;
using Messages.DataContracts.ScanSettings.Abstract;
using Utilities.Common.Extensions;

namespace Messages.DataContracts.ScanSettings
{
    public static class ScanSettingsHelper
    {
        /// <summary>
        /// Each entry becomes a path, loses its first leading slash, is deduplicated and sorted
        /// descending. Then each kept entry removes the entries right after it that it starts with,
        /// ignoring case. Example: src, src/lib/a and src/lib sort to src/lib/a, src/lib, src. At
        /// index 0 both later entries are prefixes of src/lib/a, so they are removed, leaving only
        /// src/lib/a.
        /// </summary>
        [NotNull]
        public static IReadOnlyCollection<string> OptimizeSkipFilesFolders([CanBeNull] IEnumerable<string> skipFilesFolders)
        {
            var list = skipFilesFolders.OrEmpty()
                .Select(x => SystemPathTools.AsPath(x).CutFirstLeadingSlash().ToString())
                .Distinct()
                .OrderByDescending(x => x)
                .ToList();

            for (var index = 0; index < list.Count; index++)
            {
                var path = list[index];

                var nextIndex = index + 1;
                // Removing at nextIndex shifts the next candidate into the same slot, so nextIndex
                // stays put. The loop stops at the first entry that is not a prefix.
                while (nextIndex < list.Count && path.OrdinalIgnoreCaseStartsWith(list[nextIndex]))
                {
                    list.RemoveAt(nextIndex);
                }
            }

            return list;
        }

        /// <summary>
        /// Only the single flag values listed below map to a settings object. Combined flags and
        /// any other type return null. A mapped property may itself be null, as ScaSettings is
        /// after SetDefaultsCoreSettings when Sca is not allowed.
        /// </summary>
        [CanBeNull]
        public static IBaseScanSettings GetSettingsByAppType(this ScanSettings scanSettings, Enums.ScanAppType scanAppType)
        {
            switch (scanAppType)
            {
                case Enums.ScanAppType.Java:
                    {
                        return scanSettings.JavaSettings;
                    }

                case Enums.ScanAppType.CSharpWinOnly:
                    {
                        return scanSettings.DotNetSettings;
                    }

                case Enums.ScanAppType.JsaNet:
                    {
                        return scanSettings.JsaDotNetSettings;
                    }

                case Enums.ScanAppType.PHP:
                    {
                        return scanSettings.PhpSettings;
                    }

                case Enums.ScanAppType.PmTaint:
                    {
                        return scanSettings.PmTaintSettings;
                    }

                case Enums.ScanAppType.JavaScript:
                    {
                        return scanSettings.JavaScriptSettings;
                    }

                case Enums.ScanAppType.Python:
                    {
                        return scanSettings.PythonSettings;
                    }

                case Enums.ScanAppType.Ruby:
                    {
                        return scanSettings.RubySettings;
                    }

                case Enums.ScanAppType.Sca:
                    {
                        return scanSettings.ScaSettings;
                    }

                case Enums.ScanAppType.Go:
                    {
                        return scanSettings.GoSettings;
                    }

                case Enums.ScanAppType.Pygrep:
                    {
                        return scanSettings.PygrepSettings;
                    }

                default:
                    {
                        return null;
                    }
            }
        }
    }
}
