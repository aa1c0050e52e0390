/*
 * Holds a flat set of scan settings as public get/set properties with no logic: project and
 * language choice, analysis switches, language-specific options, black-box target settings, and a
 * second target group for an autocheck run.
 */
using AI.Domain.ScanSettings;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.AI2;

// ReSharper disable once CheckNamespace
namespace Messages.DataContracts;

public sealed class OldSettingsFile
    {
        public string ProjectName { get; set; }

        public ProgrammingLanguage ProgrammingLanguage { get; set; }

        public ScanAppType ScanAppType { get; set; }

        public string CustomParameters { get; set; }

        public bool UseSastRules { get; set; }

        public bool UseSecurityPolicies { get; set; }

        public bool SkipGitIgnoreFiles { get; set; }

        public bool IsUsePublicAnalysisMethod { get; set; }

        public bool IsDownloadDependencies { get; set; }

        public bool UseTaintAnalysis { get; set; }

        public bool UseCustomYaraRules { get; set; }

        /// <summary>
        /// This is the only property with an initializer, so it starts as true on construction,
        /// while every other property starts at its type's default, such as false, zero or null.
        /// </summary>
        public bool? UsePmAnalysis { get; set; } = true;

        public string JavaParameters { get; set; }

        public bool IsUnpackUserPackages { get; set; }

        public string UserPackagePrefixes { get; set; }

        public JavaVersions JavaVersion { get; set; }

        public int PreprocessingTimeout { get; set; }

        public DotNetProjectType ProjectType { get; set; }

        public string SolutionFile { get; set; }

        public string Site { get; set; }

        public BlackBoxScanLevel Level { get; set; }

        public ScanScope ScanScope { get; set; }

        public System.Collections.Generic.List<string[]> CustomHeaders { get; set; }

        public BlackBoxAuthentication Authentication { get; set; }

        public BlackBoxProxySettings ProxySettings { get; set; }

        /// <summary>
        /// RunAutocheckAfterScan is followed by Autocheck copies of Site, CustomHeaders,
        /// Authentication and ProxySettings, each of the same type as its counterpart above.
        /// </summary>
        public bool RunAutocheckAfterScan { get; set; }

        public string AutocheckSite { get; set; }

        public System.Collections.Generic.List<string[]> AutocheckCustomHeaders { get; set; }

        public BlackBoxAuthentication AutocheckAuthentication { get; set; }

        public BlackBoxProxySettings AutocheckProxySettings { get; set; }
    }
