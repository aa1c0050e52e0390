using System;
using AI.Domain.ScanSettings.Enums;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using AI.Domain.ScanSettings.BlackBox;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;
using ProxyType = AI.Domain.ScanSettings.BlackBox.ProxyType;
using AI.Domain.ScanSettings.BlackBox.Enums;

namespace Messages.DataContracts.ScanSettings
{
    public static class ScanSettingsDefaults
    {
        public const int TcpPort = 3128;

        public const int PreprocessingTimeout = 3600;

        private const string DefaultExclusions = @"# Ignore IDE specific files
.idea/
.vscode/
.vs/

# Ignore vim files:
*~
*.swp
*.swo

#Ignore git
.git/
.gitignore
.gitmodules
.gitattributes

## Ignore Logs
# logs
# *.log

## Ignore the build directory
# /dist
# build/
# .build/
# bld/
# Carthage/Build/

## Ignore temporary directories
# /tmp

## The file containing environment variables
# *.env

## Ignore picture files
# *.gif
# *.png
# *.tiff
# *.bmp
# *.jpeg
# *.jpg
# *.ico
# *.svg
# *.pic
# *.pct

## Ignore language-specific Aspx & CSharp & DotNet
# [Dd]ebug/
# [Dd]ebugPublic/
# [Rr]elease/
# [Rr]eleases/
# x64/
# x86/
# [Bb]in/
# [Oo]bj/
# [Ll]og/
# [Tt]est[Rr]esult*/

## Ignore language-specific Go
# vendor/
# **/*_test.go

## Ignore language-specific JavaScript
# /out-tsc
# node_modules/
# jspm_packages/

## Ignore language-specific ObjectiveC & Swift
# DerivedData/

## Ignore language-specific Python
# develop-eggs/
# downloads/
# eggs/
# .eggs/
# parts/
# sdist/
# var/
# wheels/
# pip-wheel-metadata/
# share/python-wheels/
# *.egg-info/
# target/
# .venv/
# env/
# .env/
# venv/
# ENV/
# env.bak/
# venv.bak/";

        public const bool IsDownloadDependencies = true;
        public const bool UsePmAnalysis = true;
        public const bool UseTaintAnalysis = true;
        public const bool ConsiderPreviousScan = true;
        public const string Site = "http://localhost";
        public const JavaVersions JavaVersion = JavaVersions.Java21;
        public const ProxyType ProxySettings = ProxyType.Http;
        public const ScanScope Scope = ScanScope.ApplyExclusivelyToScanRoot;
        public const BlackBoxScanLevel ScanLevel = BlackBoxScanLevel.Medium;

        /// <summary>
        /// Типы сканирований по умолчанию:
        /// <list type="bullet">
        /// <item>статический;</item>
        /// <item>проверка конфигурационных файлов;</item>
        /// <item>СКР.</item>
        /// </list>
        /// </summary>
        public const Enums.ScanAppType ScanAppType = Enums.ScanAppType.Configuration | Enums.ScanAppType.PmTaint | Enums.ScanAppType.DependencyCheck;

        public static ScanSettings SetDefaults(this ScanSettings settings)
        {
            settings.CommonSettings ??= new Settings.CommonSettings();
            settings.CommonSettings.ProgrammingLanguages = ProgrammingLanguages.None;
            settings.CommonSettings.ScanAppType = ScanAppType.FilterAllowedToScanByThisAssembly();
            settings.CommonSettings.Site = Site;
            settings.CommonSettings.FileFolderExclusions = DefaultExclusions;
            settings.CommonSettings.PreprocessingTimeout = PreprocessingTimeout;

            return settings.SetDefaultsCoreSettings();
        }

        public static ScanSettings SetDefaultsCoreSettings(this ScanSettings settings)
        {
            settings.BlackBoxSettings ??= new Settings.BlackBoxSettings();
            settings.DotNetSettings ??= new Settings.DotNetSettings();
            settings.GoSettings ??= new Settings.GoSettings();
            settings.JavaScriptSettings ??= new Settings.JavaScriptSettings();
            settings.JavaSettings ??= new Settings.JavaSettings();
            settings.PhpSettings ??= new Settings.PhpSettings();
            settings.PmTaintSettings ??= new Settings.PmTaintSettings();
            settings.PythonSettings ??= new Settings.PythonSettings();
            settings.RubySettings ??= new Settings.RubySettings();
            settings.PygrepSettings ??= new Settings.PygrepSettings();
            settings.ScaSettings ??= new Settings.ScaSettings();

            settings.DotNetSettings.UsePublicAnalysisMethod = true;
            settings.JavaScriptSettings.UsePublicAnalysisMethod = true;
            settings.JavaSettings.UsePublicAnalysisMethod = true;
            settings.PmTaintSettings.UsePublicAnalysisMethod = true;
            settings.GoSettings.UsePublicAnalysisMethod = false;
            settings.PhpSettings.UsePublicAnalysisMethod = false;
            settings.PythonSettings.UsePublicAnalysisMethod = false;
            settings.RubySettings.UsePublicAnalysisMethod = false;

            settings.DotNetSettings.DownloadDependencies = IsDownloadDependencies;
            settings.JavaScriptSettings.DownloadDependencies = IsDownloadDependencies;
            settings.JavaSettings.DownloadDependencies = IsDownloadDependencies;
            settings.PhpSettings.DownloadDependencies = IsDownloadDependencies;
            settings.PythonSettings.DownloadDependencies = IsDownloadDependencies;

            settings.PmTaintSettings.UsePmAnalysis = UsePmAnalysis;
            settings.PmTaintSettings.UseTaintAnalysis = UseTaintAnalysis;

            settings.JavaSettings.JavaVersion = JavaVersion;

            settings.BlackBoxSettings.Level = ScanLevel;

            settings.JavaScriptSettings.UseTaintAnalysis = true;
            settings.JavaScriptSettings.UseJsaAnalysis = true;

            if (ScanSettingsDefaults.IsAllowedToScanByThisAssembly(Enums.ScanAppType.Sca))
            {
                settings.ScaSettings.BuildDependenciesGraph = true;
            }
            else
            {
                settings.ScaSettings = null;
            }

            return settings;
        }

        public static void CleanUpForCurrentProgrammingLanguages([NotNull] this ScanSettings settings)
        {
            if (!settings.CommonSettings.ProgrammingLanguages.HasDotNetLanguage() || !settings.CommonSettings.ScanAppType.HasFlag(Enums.ScanAppType.JsaNet) || settings.DotNetSettings.ProjectType == DotNetProjectType.None)
            {
                settings.DotNetSettings.ProjectType = DotNetProjectType.None;
                settings.DotNetSettings.WebSiteFolder = null;
                settings.DotNetSettings.SolutionFile = null;
            }
            else if (settings.DotNetSettings.ProjectType == DotNetProjectType.Solution)
            {
                settings.DotNetSettings.WebSiteFolder = null;
            }
            else
            {
                settings.DotNetSettings.SolutionFile = null;
            }

            if (!settings.CommonSettings.ProgrammingLanguages.HasFlag(ProgrammingLanguages.Java))
            {
                settings.JavaSettings.UserPackagePrefixes = null;
                settings.JavaSettings.JavaParameters = null;
                settings.JavaSettings.JavaVersion = JavaVersion;
                settings.JavaSettings.UnpackUserPackages = false;
            }
        }

        private static bool IsPluginEnvironment
        {
            get
            {
                return false;
            }
        }

        public static readonly IReadOnlySet<ProgrammingLanguage> AllowedProgrammingLanguagesForPlugins = new HashSet<ProgrammingLanguage>()
        {
            ProgrammingLanguage.None,
            ProgrammingLanguage.Php,
            ProgrammingLanguage.Java,
            ProgrammingLanguage.JavaScript,
            ProgrammingLanguage.TypeScript,
            ProgrammingLanguage.Python,
            ProgrammingLanguage.Kotlin,
            ProgrammingLanguage.Go,
            ProgrammingLanguage.TSql,
            ProgrammingLanguage.PlSql,
            ProgrammingLanguage.MySql,
            ProgrammingLanguage.Html,
            ProgrammingLanguage.Ruby,
            ProgrammingLanguage.Solidity,
            ProgrammingLanguage.CSharpCrossPlatform,
        };

        private static readonly IReadOnlySet<Enums.ScanAppType> _prohibitedScanAppTypesForPlugins = new HashSet<Enums.ScanAppType>()
        {
            Enums.ScanAppType.Sca,
        };

        public static bool IsAllowedToScanByThisAssembly(this ProgrammingLanguage programmingLanguage)
        {
            return !IsPluginEnvironment || AllowedProgrammingLanguagesForPlugins.Contains(programmingLanguage);
        }

        public static bool IsAllowedToScanByThisAssembly(this Enums.ScanAppType scanAppType)
        {
            return !IsPluginEnvironment || !_prohibitedScanAppTypesForPlugins.Contains(scanAppType);
        }

        public static ProgrammingLanguages FilterAllowedToScanByThisAssembly([NotNull] this ProgrammingLanguages programmingLanguages)
        {
            if (!IsPluginEnvironment)
                return programmingLanguages;

            programmingLanguages = programmingLanguages & AllowedProgrammingLanguagesForPlugins.ToArray().ToProgrammingLanguages();
            return programmingLanguages;
        }

        public static Enums.ScanAppType FilterAllowedToScanByThisAssembly(this Enums.ScanAppType scanAppTypes)
        {
            if (!IsPluginEnvironment)
                return scanAppTypes;

            return scanAppTypes & ~_prohibitedScanAppTypesForPlugins.Aggregate((s1, s2) => s1 | s2);
        }

        public static IReadOnlyCollection<string> DisabledPatterns { get; } = new[]
        {
            "Memory Leak",
            "Integer Overflow PM",
            "Uncontrolled Recursion",
            "Plaintext Storage of a Password",
            "Missing Encryption of Sensitive Data",
            "Improper Resource Shutdown or Release",
            "Download of Code Without Integrity Check",
            "Time of check Time of use Race Condition",
            "Exposure of Data Element to Wrong Session",
            "Detection of Error Condition Without Action",
            "Information Exposure Through an Error Message",
            "Reliance on DNS Lookups in a Security Decision",
            "Information Exposure Through Persistent Cookies",
            "Public Data Assigned to Private Array Typed Field",
            "Improper Check for Unusual or Exceptional Conditions",
            "Incorrect Permission Assignment For Critical Resource",
            "Private Array Typed Field Returned From A Public Method",
            "Exposure of System Data to an Unauthorized Control Sphere",
            "Sensitive Cookie in HTTPS Session Without Secure Attribute",
        }.OrderBy(x => x).ToList();
    }
}
