/*
 * Per-language settings models built on a shared base of analysis-method flags and custom
 * parameters. The types form inheritance chains, so members pile up along them. Php adds
 * DownloadDependencies, Python adds DependenciesPath on top of that, and Java extends Python.
 * JavaScript extends Php only, so it lacks DependenciesPath.
 */
using AI.Domain.ScanSettings.Enums;

namespace AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems
{
    /// <summary>
    /// The analysis options every language's settings have; each model mirrors the scan settings
    /// of its language.
    /// </summary>
    public abstract class LanguageSettingsModel
    {
        public bool UsePublicAnalysisMethod { get; set; }
        public bool UseEntryPointAnalysisMethod { get; set; }
        public string CustomParameters { get; set; }
    }

    public class DotNetSettingsModel : LanguageSettingsModel
    {
        public DotNetProjectType ProjectType { get; set; }
        public string SolutionFile { get; set; }
        public string WebSiteFolder { get; set; }
        public bool DownloadDependencies { get; set; }
    }

    /// <summary>
    /// This type adds no members, but it is a separate type that the mapping profiles target on its
    /// own.
    /// </summary>
    public class JsaDotNetSettingsModel : DotNetSettingsModel
    {
    }

    public class GoSettingsModel : LanguageSettingsModel
    {
    }

    public class RubySettingsModel : LanguageSettingsModel
    {
    }

    public class PhpSettingsModel : LanguageSettingsModel
    {
        public bool DownloadDependencies { get; set; }
    }

    public class PythonSettingsModel : PhpSettingsModel
    {
        public string DependenciesPath { get; set; }
    }

    /// <summary>
    /// JavaScript inherits DownloadDependencies from Php but not DependenciesPath.
    /// </summary>
    public class JavaScriptSettingsModel : PhpSettingsModel
    {
        public bool UseTaintAnalysis { get; set; }
        public bool UseJsaAnalysis { get; set; }
    }

    /// <summary>
    /// Java inherits DownloadDependencies and DependenciesPath through Python and Php.
    /// </summary>
    public class JavaSettingsModel : PythonSettingsModel
    {
        public string JavaParameters { get; set; }
        public JavaVersions JavaVersion { get; set; }
        public string UserPackagePrefixes { get; set; }
        public bool UnpackUserPackages { get; set; }
    }

    /// <summary>
    /// UseTaintAnalysis here is a separate property from the one on JavaScriptSettingsModel.
    /// </summary>
    public class PmTaintSettingsModel : LanguageSettingsModel
    {
        public bool UsePmAnalysis { get; set; }
        public bool UseTaintAnalysis { get; set; }
        public bool UseCustomPmRules { get; set; }
    }
}
