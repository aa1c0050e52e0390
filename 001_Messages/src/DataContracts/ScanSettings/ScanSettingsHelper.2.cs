/*
 * Helpers over ScanSettings: they compact a list of paths to skip, record who last updated the
 * sources, and pick the per-language section for one app type. The methods share no state.
 * FillUpdaterInfo needs CommonSettings to exist already.
 */
namespace Messages.DataContracts.ScanSettings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Messages.DataContracts.ScanSettings.Abstract;
    using Messages.DataContracts.VFS.Enums;

    using Utilities.Common.Extensions;

    using ScanAppType = Messages.DataContracts.Enums.ScanAppType;

    public static class ScanSettingsHelper
    {
        public static IReadOnlyCollection<string> OptimizeSkipFilesFolders(IEnumerable<string> skipFilesFolders)
        {
            // Paths are normalized, deduplicated and sorted in descending order, so an entry sorts
            // ahead of any shorter string that it starts with.
            var originalPaths = skipFilesFolders.OrEmpty()
                                                .Select(x => AI.Common.PathUtils.SystemPathTools.AsPath(x).CutFirstLeadingSlash().ToString())
                                                .Distinct()
                                                .OrderByDescending(x => x)
                                                .ToList();

            for(var i = 0; i < originalPaths.Count; i++)
            {
                var head = originalPaths[i];

                var j = i + 1;
                // Removes the following entries that the head starts with, ignoring case, and
                // stops at the first entry that does not match. j is not advanced because RemoveAt
                // shifts the next entry into position j. Example: 'src/lib/a', 'src/lib', 'src'
                // leaves only 'src/lib/a'. The test is a plain string prefix, not a path segment
                // match.
                while(j < originalPaths.Count && head.OrdinalIgnoreCaseStartsWith(originalPaths[j]))
                {
                    originalPaths.RemoveAt(j);
                }
            }

            return originalPaths;
        }

        public static void FillUpdaterInfo(this ScanSettings scanSettings, UpdaterInfo updaterInfo)
        {
            if(updaterInfo == null)
                throw new ArgumentNullException(nameof(updaterInfo));

            // Values are copied into the stored UpdaterInfo rather than keeping the caller's
            // object, so later changes to the argument do not reach the settings. The timestamp is
            // in UTC.
            scanSettings.CommonSettings.SourceSettings ??= new SourceSettings();
            scanSettings.CommonSettings.SourceSettings.LastDateTimeUpdate = DateTime.UtcNow;
            scanSettings.CommonSettings.SourceSettings.UpdaterInfo ??= new UpdaterInfo();
            scanSettings.CommonSettings.SourceSettings.UpdaterInfo.TokenName = updaterInfo.TokenName;
            scanSettings.CommonSettings.SourceSettings.UpdaterInfo.Username = updaterInfo.Username;
            scanSettings.CommonSettings.SourceSettings.UpdaterInfo.Email = updaterInfo.Email;
        }

        public static IBaseScanSettings GetSettingsByAppType(this ScanSettings scanSettings, ScanAppType scanAppType)
        {
            // Matches exactly one value. A combined flags value, or a type with no case such as
            // Configuration or DependencyCheck, yields null. Sca also yields null when
            // SetDefaultsCoreSettings has removed that section.
            switch(scanAppType)
            {
                case ScanAppType.Java:
                    return scanSettings.JavaSettings;
                case ScanAppType.CSharpWinOnly:
                    return scanSettings.DotNetSettings;
                case ScanAppType.JsaNet:
                    return scanSettings.JsaDotNetSettings;
                case ScanAppType.PHP:
                    return scanSettings.PhpSettings;
                case ScanAppType.PmTaint:
                    return scanSettings.PmTaintSettings;
                case ScanAppType.JavaScript:
                    return scanSettings.JavaScriptSettings;
                case ScanAppType.Python:
                    return scanSettings.PythonSettings;
                case ScanAppType.Ruby:
                    return scanSettings.RubySettings;
                case ScanAppType.Sca:
                    return scanSettings.ScaSettings;
                case ScanAppType.Go:
                    return scanSettings.GoSettings;
                case ScanAppType.Pygrep:
                    return scanSettings.PygrepSettings;
                default:
                    return null;
            }
        }
    }
}
