/*
 * Supplies default scan settings and chainable extension methods that fill, trim and normalise an
 * IScanSettings object in place, each returning the same object. SetDefaults writes the constants
 * into the common, source, fingerprint, PmTaint, Java and black-box groups. SetDisabledPatterns
 * and SetAvailablePatterns work together so EnabledPatterns never holds a disabled name.
 * CleanUpForCurrentProgrammingLanguage resets groups that don't match the chosen language.
 * SetScanTargetWithExistsCheck normalises and checks the scan target path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Messages.DataContracts.Enums;
using Utilities.Common.Extensions;

namespace Messages.DataContracts
{
   static public class ScanSettingsDefaults
   {
      /// <summary>
      /// Flag combination: three scan kinds are enabled together through bitwise OR.
      /// </summary>
      public const ScanAppType ScanAppType = ScanAppType.Configuration | ScanAppType.PmTaint | ScanAppType.DependencyCheck;
      public const int PreprocessingTimeout = 3600; // 1 hour
      public const JavaVersions JavaVersion = JavaVersions.v1_8;
      public const string Site = "http://localhost";
      public const bool IsDownloadDependencies = true;
      public const bool UseDefaultFingerprints = true;
      public const bool UsePmAnalysis = true;
      public const bool ConsiderPreviousScan = true;
      public const int TcpPort = 3128;
      public const AI2.ProxyType ProxySettings = AI2.ProxyType.Http;
      public const ScanScope Scope = ScanScope.Folder;
      public const BlackBoxScanLevel ScanLevel = BlackBoxScanLevel.Normal;

      /// <summary>
      /// Overwrites every field it touches, so it belongs before any user choices are applied.
      /// AutocheckSite copies Common.Site after that is set, so both end up holding Site.
      /// DisabledPatterns is copied into a new list, so later edits to one settings object don't
      /// reach the shared array.
      /// </summary>
      public static IScanSettings SetDefaults(this IScanSettings settings)
      {
         settings.Common.ProgrammingLanguage = ProgrammingLanguage.None;
         settings.Common.ScanAppType = ScanAppType;
         settings.Common.Site = Site;
         settings.Source.IsDownloadDependencies = IsDownloadDependencies;
         settings.Source.PreprocessingTimeout = PreprocessingTimeout;
         settings.Fingerprint.UseDefaultFingerprints = UseDefaultFingerprints;
         settings.PmTaint.UsePmAnalysis = UsePmAnalysis;
         settings.Java.JavaVersion = JavaVersion;
         settings.Common.ConsiderPreviousScan = ConsiderPreviousScan;
         settings.PmTaint.DisabledPatterns = DisabledPatterns.ToList();
         settings.BlackBox.AutocheckSite = settings.Common.Site;
         settings.BlackBox.Level = ScanLevel;
         settings.PmTaint.UseTaintAnalysis = !ScanAppType.HasNonTaintMainLanguage();

         return settings;
      }

      /// <summary>
      /// A null argument restores the default DisabledPatterns; otherwise the given names are
      /// sorted and stored. The current EnabledPatterns are then filtered against the new disabled
      /// set, so a newly disabled name drops out. A re-enabled name is not added back, because only
      /// the existing enabled list is passed on.
      /// </summary>
      public static IScanSettings SetDisabledPatterns(this IScanSettings settings, IEnumerable<string> disabledPatterns = null)
      {
         settings.PmTaint.DisabledPatterns = (disabledPatterns?.OrderBy(x => x) ?? DisabledPatterns.AsEnumerable()).ToList();

         // Update available patterns
         SetAvailablePatterns(settings, settings.PmTaint.EnabledPatterns);
         return settings;
      }

      /// <summary>
      /// Example: available {"b", "", "a", "x"} with disabled {"x"} gives ["a", "b"]. A null
      /// argument leaves EnabledPatterns unchanged, and a null disabled list counts as empty.
      /// </summary>
      public static IScanSettings SetAvailablePatterns(this IScanSettings settings, IEnumerable<string> availablePatterns)
      {
         if (availablePatterns != null)
         {
            // Hashset allows for easy lookup of contained entities.
            var disabledPatterns = new HashSet<string>(settings.PmTaint.DisabledPatterns ?? Array.Empty<string>());

            settings.PmTaint.EnabledPatterns = availablePatterns.Where(x => !string.IsNullOrEmpty(x))
                                                                .Where(x => !disabledPatterns.Contains(x))
                                                                .OrderBy(x => x)
                                                                .ToList();
         }

         return settings;
      }

      /// <summary>
      /// Null leaves DisabledTypes unchanged; otherwise empty names are dropped and the rest are
      /// stored as a sorted array.
      /// </summary>
      public static IScanSettings SetDisabledTypes(this IScanSettings settings, IEnumerable<string> disabledTypes)
      {
         if (disabledTypes != null)
            settings.Common.DisabledTypes = disabledTypes.Where(x => !string.IsNullOrEmpty(x))
                                                         .OrderBy(x => x)
                                                         .ToArray();

         return settings;
      }


      public static IScanSettings CleanUpForCurrentProgrammingLanguage(this IScanSettings settings)
      {
         // The whole .NET group is cleared when the language isn't a .NET one or no project type
         // is set. Otherwise only the field the chosen kind doesn't use is cleared: Solution keeps
         // SolutionFile, and any other type keeps WebSiteFolder.
         if (!settings.Common.ProgrammingLanguage.IsDotNetLanguage() || settings.DotNet.ProjectType == DotNetProjectType.None)
         {
            settings.DotNet.ProjectType = DotNetProjectType.None;
            settings.DotNet.WebSiteFolder = null;
            settings.DotNet.SolutionFile = null;
            settings.DotNet.IsDownloadDependencies = false;
         }
         else
         {
            if (settings.DotNet.ProjectType == DotNetProjectType.Solution)
            {
               settings.DotNet.WebSiteFolder = null;
            }
            else
            {
               settings.DotNet.SolutionFile = null;
            }
         }

         // For any non-Java language JavaVersion becomes v1_11, which differs from the v1_8 that
         // SetDefaults writes.
         if (settings.Common.ProgrammingLanguage != ProgrammingLanguage.Java)
         {
            settings.Java.JavaParameters = null;
            settings.Java.JavaVersion = JavaVersions.v1_11;
            settings.Java.IsUnpackUserPackages = false;
            settings.Java.IsDownloadDependencies = false;
         }

         if (settings.Common.ProgrammingLanguage != ProgrammingLanguage.Php)
         {
            settings.PHP.IsDownloadDependencies = false;
         }

         if (settings.Common.ProgrammingLanguage != ProgrammingLanguage.JavaScript)
         {
            settings.JavaScript.IsDownloadDependencies = false;
         }

         return settings;
      }


      /// <summary>
      /// Returns the outer IScanSettings, so a chain of calls stays on that type.
      /// </summary>
      public static IScanSettings SetScanTargetWithExistsCheck(this IScanSettings settings, string scanTarget)
      {
         settings.Common.SetScanTargetWithExistsCheck(scanTarget);
         return settings;
      }


      /// <summary>
      /// Directories are stored with a trailing slash and files without one. A missing path throws
      /// IOException and leaves ScanTarget untouched.
      /// </summary>
      public static ICommonSettings SetScanTargetWithExistsCheck(this ICommonSettings settings, string scanTarget)
      {
         var path = scanTarget.AsPath().ToStandard();
         if ((path).Exists(out var isDir))
         {
            if (isDir)
               settings.ScanTarget = path.EnsureTrailingSlash();
            else
               settings.ScanTarget = path;
         }
         else
         {
            throw new IOException($"can't find scan target by path \"{path}\"");
         }

         return settings;
      }

      /// <summary>
      /// Sorted once when the type is initialised; SetDefaults and SetDisabledPatterns copy it into
      /// each settings object's own list.
      /// </summary>
      public static IReadOnlyCollection<string> DisabledPatterns { get; } = new[]
      {
         "Integer Overflow",
         "123", "124", "125", "126", "129", "130", "132", "PHP PM Sensitive Cookie in HTTPS Session Without ‘Secure’ Attribute",
         "133", "135", "138",
         "139", "140", "141", "142", "143", "145", "146", "148", "149",
         "151", "152", "153", "154", "156", "159", "160", "161",
         "163", "164"
      }
      .OrderBy(x => x)
      .ToArray();
   }
}
