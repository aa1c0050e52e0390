/*
 * Supplies default values for scan settings and trims them to what the scan environment and the
 * selected languages allow. SetDefaults overwrites the common section and then calls
 * SetDefaultsCoreSettings, which creates any missing per-language section and sets its analysis
 * and dependency flags. CleanUpForCurrentProgrammingLanguages reads those sections without null
 * checks, so they must be created first, as SetDefaultsCoreSettings does. The
 * IsAllowedToScanByThisAssembly and FilterAllowedToScanByThisAssembly extensions share the plugin
 * switch and the two plugin sets at the bottom of the class. SetDefaults and
 * SetDefaultsCoreSettings consult them for the app types and for the Sca section.
 */
namespace Messages.DataContracts.ScanSettings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using AI.Domain.ScanSettings.BlackBox;
    using AI.Domain.ScanSettings.BlackBox.Enums;
    using AI.Domain.ScanSettings.Enums;
    using Messages.DataContracts.Enums;
    using Messages.DataContracts.Enums.Extensions;
    using Messages.DataContracts.PmTaint;
    using Messages.DataContracts.ScanSettings.Settings;

    using ScanAppType = Messages.DataContracts.Enums.ScanAppType;
    using Messages.AI2;

    public static class ScanSettingsDefaults
    {
        public const int TcpPort = 3128;

        public const int PreprocessingTimeout = 3600;

        public const bool IsDownloadDependencies = true;

        public const bool UsePmAnalysis = true;

        public const bool UseTaintAnalysis = true;

        public const bool ConsiderPreviousScan = true;

        public const string Site = "http://localhost";

        public const JavaVersions JavaVersion = JavaVersions.Java8;

        public const ProxyType ProxySettings = ProxyType.Tcp;

        public const ScanScope Scope = ScanScope.AllLinksInExternalDomains;

        public const BlackBoxScanLevel ScanLevel = BlackBoxScanLevel.DeepScan;

        /// <summary>
        /// Combination of flags: Configuration, PmTaint and DependencyCheck are set together, and
        /// SetDefaults runs this value through the plugin filter before storing it.
        /// </summary>
        public const ScanAppType ScanAppType = Messages.DataContracts.Enums.ScanAppType.Configuration
                                               | Messages.DataContracts.Enums.ScanAppType.PmTaint
                                               | Messages.DataContracts.Enums.ScanAppType.DependencyCheck;

        /// <summary>
        /// Overwrites the CommonSettings values even when that object already exists; only the
        /// object itself is created on demand. ProgrammingLanguages is reset to None, so callers
        /// must set the languages after this call. Returns the same instance, so calls can be
        /// chained.
        /// </summary>
        public static ScanSettings SetDefaults(this ScanSettings settings)
        {
            settings.CommonSettings ??= new CommonSettings();
            settings.CommonSettings.ProgrammingLanguages = ProgrammingLanguages.None;
            settings.CommonSettings.ScanAppType = ScanAppType.FilterAllowedToScanByThisAssembly();
            settings.CommonSettings.Site = Site;
            settings.CommonSettings.FileFolderExclusions = DefaultExclusions;
            settings.CommonSettings.PreprocessingTimeout = PreprocessingTimeout;
            return settings.SetDefaultsCoreSettings();
        }

        /// <summary>
        /// Each ??= keeps an existing section object, and only the flags listed below are
        /// rewritten, so any other values the caller set in those sections remain.
        /// </summary>
        public static ScanSettings SetDefaultsCoreSettings(this ScanSettings settings)
        {
            settings.BlackBoxSettings ??= new BlackBoxSettings();
            settings.DotNetSettings ??= new DotNetSettings();
            settings.GoSettings ??= new GoSettings();
            settings.JsaDotNetSettings ??= new JsaDotNetSettings();
            settings.JavaScriptSettings ??= new JavaScriptSettings();
            settings.JavaSettings ??= new JavaSettings();
            settings.PhpSettings ??= new PhpSettings();
            settings.PmTaintSettings ??= new PmTaintSettings();
            settings.PythonSettings ??= new PythonSettings();
            settings.RubySettings ??= new RubySettings();
            settings.PygrepSettings ??= new PygrepSettings();
            settings.ScaSettings ??= new ScaSettings();

            // The public analysis method is turned on for DotNet, JsaDotNet, JavaScript, Java and
            // PmTaint and off for Go, PHP, Python and Ruby. The Pygrep and Sca sections are
            // created but get none of these flags here.
            settings.DotNetSettings.UsePublicAnalysisMethod = true;
            settings.JsaDotNetSettings.UsePublicAnalysisMethod = true;
            settings.JavaScriptSettings.UsePublicAnalysisMethod = true;
            settings.JavaSettings.UsePublicAnalysisMethod = true;
            settings.PmTaintSettings.UsePublicAnalysisMethod = true;

            settings.GoSettings.UsePublicAnalysisMethod = false;
            settings.PhpSettings.UsePublicAnalysisMethod = false;
            settings.PythonSettings.UsePublicAnalysisMethod = false;
            settings.RubySettings.UsePublicAnalysisMethod = false;

            // Dependency download is set for six sections; Go, Ruby, PmTaint, Pygrep and Sca keep
            // whatever value they already hold.
            settings.DotNetSettings.DownloadDependencies = IsDownloadDependencies;
            settings.JsaDotNetSettings.DownloadDependencies = IsDownloadDependencies;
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

            // When Sca is not allowed, the section is set to null, so later readers such as
            // GetSettingsByAppType(ScanAppType.Sca) can get null. Because IsPluginEnvironment
            // returns false, Sca is allowed and the graph flag is set.
            if(Messages.DataContracts.Enums.ScanAppType.Sca.IsAllowedToScanByThisAssembly())
                settings.ScaSettings.BuildDependenciesGraph = true;
            else
                settings.ScaSettings = null;

            return settings;
        }

        /// <summary>
        /// Precondition: CommonSettings, DotNetSettings, JsaDotNetSettings and JavaSettings must be
        /// non-null, or a NullReferenceException is thrown; SetDefaults creates all of them. For
        /// each .NET section, at most one of WebSiteFolder and SolutionFile survives.
        /// </summary>
        public static ScanSettings CleanUpForCurrentProgrammingLanguages(this ScanSettings settings)
        {
            // If any one of these conditions holds, all three DotNet fields are cleared. Example:
            // HasWindowsDotNetLanguage is true, ScanAppType has CSharpWinOnly and ProjectType is
            // Project, so only WebSiteFolder is cleared; any other non-None project type clears
            // SolutionFile instead.
            if(!settings.CommonSettings.ProgrammingLanguages.HasWindowsDotNetLanguage()
                || !settings.CommonSettings.ScanAppType.HasFlag(ScanAppType.CSharpWinOnly)
                || settings.DotNetSettings.ProjectType == DotNetProjectType.None)
            {
                settings.DotNetSettings.ProjectType = DotNetProjectType.None;
                settings.DotNetSettings.WebSiteFolder = null;
                settings.DotNetSettings.SolutionFile = null;
            }
            else if(settings.DotNetSettings.ProjectType == DotNetProjectType.Project)
                settings.DotNetSettings.WebSiteFolder = null;
            else
                settings.DotNetSettings.SolutionFile = null;

            // The JsaDotNet section follows the same three-way rule, gated by the JsaNet app type
            // flag.
            if(!settings.CommonSettings.ProgrammingLanguages.HasJsaDotNetLanguage()
                || !settings.CommonSettings.ScanAppType.HasFlag(ScanAppType.JsaNet)
                || settings.JsaDotNetSettings.ProjectType == DotNetProjectType.None)
            {
                settings.JsaDotNetSettings.ProjectType = DotNetProjectType.None;
                settings.JsaDotNetSettings.WebSiteFolder = null;
                settings.JsaDotNetSettings.SolutionFile = null;
            }
            else if(settings.JsaDotNetSettings.ProjectType == DotNetProjectType.Project)
                settings.JsaDotNetSettings.WebSiteFolder = null;
            else
                settings.JsaDotNetSettings.SolutionFile = null;

            // Without Java in the languages, the user's Java options are dropped and JavaVersion
            // returns to the Java8 default.
            if(!settings.CommonSettings.ProgrammingLanguages.HasFlag(ProgrammingLanguages.Java))
            {
                settings.JavaSettings.UserPackagePrefixes = null;
                settings.JavaSettings.JavaParameters = null;
                settings.JavaSettings.JavaVersion = JavaVersion;
                settings.JavaSettings.UnpackUserPackages = false;
            }

            return settings;
        }

        /// <summary>
        /// Checks a single value. Outside a plugin environment every language is allowed; inside
        /// one, only members of the allowed set pass. None is in that set, so an empty language
        /// passes.
        /// </summary>
        public static bool IsAllowedToScanByThisAssembly(this ProgrammingLanguage programmingLanguage)
        {
            return !IsPluginEnvironment || _allowedProgrammingLanguagesForPlugins.Contains(programmingLanguage);
        }

        /// <summary>
        /// Uses the inverse of the language check: a value passes unless it is in the prohibited
        /// set. Membership is tested by exact value, so a combined flags value is rejected only if
        /// it equals a set entry.
        /// </summary>
        public static bool IsAllowedToScanByThisAssembly(this ScanAppType scanAppType)
        {
            return !IsPluginEnvironment || !_prohibitedScanAppTypesForPlugins.Contains(scanAppType);
        }

        public static ProgrammingLanguages FilterAllowedToScanByThisAssembly(this ProgrammingLanguages programmingLanguages)
        {
            if(!IsPluginEnvironment)
                return programmingLanguages;

            // Keeps only the bits that are also present in the mask ToProgrammingLanguages builds
            // from the allowed set.
            programmingLanguages &= _allowedProgrammingLanguagesForPlugins.ToArray().ToProgrammingLanguages();
            return programmingLanguages;
        }

        public static ScanAppType FilterAllowedToScanByThisAssembly(this ScanAppType scanAppTypes)
        {
            if(!IsPluginEnvironment)
                return scanAppTypes;

            // ORs the prohibited types into one mask and clears those bits. Example:
            // Configuration|PmTaint|Sca becomes Configuration|PmTaint. Aggregate has no seed, so
            // the prohibited set must stay non-empty, or this throws InvalidOperationException.
            return scanAppTypes & ~_prohibitedScanAppTypesForPlugins.Aggregate((s1, s2) => s1 | s2);
        }

        /// <summary>
        /// Pattern names are ordered by the default string comparer and built once, when the type
        /// is initialized.
        /// </summary>
        public static IReadOnlyCollection<string> DisabledPatterns { get; } = new []
            {
                "Memory Leak",
                "Integer Overflow PM",
                "Uncontrolled Recursion",
                "Public Data Assigned to Private Array Typed Field",
                "Incorrect Permission Assignment For Critical Resource",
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
                "Improper Check for Unusual or Exceptional Conditions",
                "Private Array Typed Field Returned From A Public Method",
                "Exposure of System Data to an Unauthorized Control Sphere",
                "Sensitive Cookie in HTTPS Session Without Secure Attribute"
            }.OrderBy(x => x).ToList();

        /// <summary>
        /// Returns false as written, so each IsAllowedToScanByThisAssembly call returns true and
        /// both filters return their input unchanged.
        /// </summary>
        private static bool IsPluginEnvironment { get { return false; } }

        /// <summary>
        /// Read only when IsPluginEnvironment is true.
        /// </summary>
        private static readonly IReadOnlySet<ProgrammingLanguage> _allowedProgrammingLanguagesForPlugins = new HashSet<ProgrammingLanguage>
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
                ProgrammingLanguage.JsaNet
            };

        private static readonly IReadOnlySet<ScanAppType> _prohibitedScanAppTypesForPlugins = new HashSet<ScanAppType>
            {
                ScanAppType.Sca
            };

        /// <summary>
        /// The text uses gitignore-style syntax, where lines starting with # are comments. As a
        /// result, only the IDE folders, the vim swap and backup files and the git files are
        /// excluded by default.
        /// </summary>
        private const string DefaultExclusions = "# Ignore IDE specific files\n.idea/\n.vscode/\n.vs/\n\n# Ignore vim files:\n*~\n*.swp\n*.swo\n\n#Ignore git\n.git/\n.gitignore\n.gitmodules\n.gitattributes\n\n## Ignore Logs\n# logs\n# *.log\n\n## Ignore the build directory\n# /dist\n# build/\n# .build/\n# bld/\n# Carthage/Build/\n\n## Ignore temporary directories\n# /tmp\n\n## The file containing environment variables\n# *.env\n\n## Ignore picture files\n# *.gif\n# *.png\n# *.tiff\n# *.bmp\n# *.jpeg\n# *.jpg\n# *.ico\n# *.svg\n# *.pic\n# *.pct\n\n## Ignore language-specific Aspx & CSharp & DotNet\n# [Dd]ebug/\n# [Dd]ebugPublic/\n# [Rr]elease/\n# [Rr]eleases/\n# x64/\n# x86/\n# [Bb]in/\n# [Oo]bj/\n# [Ll]og/\n# [Tt]est[Rr]esult*/\n\n## Ignore language-specific Go\n# vendor/\n# **/*_test.go\n\n## Ignore language-specific JavaScript\n# /out-tsc\n# node_modules/\n# jspm_packages/\n\n## Ignore language-specific ObjectiveC & Swift\n# DerivedData/\n\n## Ignore language-specific Python\n# develop-eggs/\n# downloads/\n# eggs/\n# .eggs/\n# parts/\n# sdist/\n# var/\n# wheels/\n# pip-wheel-metadata/\n# share/python-wheels/\n# *.egg-info/\n# target/\n# .venv/\n# env/\n# .env/\n# venv/\n# ENV/\n# env.bak/\n# venv.bak/";
    }
}
