/*
 * Converts scan settings between the sectioned IScanSettings form (Common, Source, Fingerprint,
 * PmTaint, Java, DotNet, BlackBox) and one flat object with a property per setting. The
 * IScanSettings constructor reads the sections into the properties, and UpdateScanSettings writes
 * the same properties back, overwriting them. ToScanSettings builds a new ScanSettings and runs
 * UpdateScanSettings on it. The constructor and UpdateScanSettings map the same fields by hand, so
 * a setting added to one must be added to the other or it will not round-trip.
 */
using System.Collections.Generic;
using Messages.AI2;
using Messages.DataContracts.Enums;

namespace Messages.DataContracts
{
    public sealed class ProjectSettingsFile
    {
        /// <summary>
        /// Nullable, unlike the other flags, and starts as true. An instance made with the
        /// parameterless constructor reports pattern-matching analysis as on until something
        /// assigns this property.
        /// </summary>
        public bool? UsePmAnalysis { get; set; } = true;

        /// <summary>
        /// Leaves every property at its type default except UsePmAnalysis, which stays true.
        /// </summary>
        public ProjectSettingsFile()
        {
        }

        /// <summary>
        /// Reads every mapped setting from its section of scanSettings, so scanSettings and each
        /// section it reads must be non-null or a NullReferenceException is thrown. ProjectName and
        /// PreprocessingTimeout are not set here.
        /// </summary>
        public ProjectSettingsFile(IScanSettings scanSettings)
        {
            ProgrammingLanguage = scanSettings.Common.ProgrammingLanguage;
            ScanAppType = scanSettings.Common.ScanAppType;
            CustomParameters = scanSettings.Common.CustomParameters;
            UseSastRules = scanSettings.Common.UseSastRules;
            UseSecurityPolicies = scanSettings.Common.UseSecurityPolicies;
            SkipGitIgnoreFiles = scanSettings.Common.SkipGitIgnoreFiles;

            IsUsePublicAnalysisMethod = scanSettings.Source.IsUsePublicAnalysisMethod;
            IsDownloadDependencies = scanSettings.Source.IsDownloadDependencies;

            UseCustomYaraRules = scanSettings.Fingerprint.UseCustomYaraRules;

            UseTaintAnalysis = scanSettings.PmTaint.UseTaintAnalysis;
            UsePmAnalysis = scanSettings.PmTaint.UsePmAnalysis;

            JavaParameters = scanSettings.Java.JavaParameters;
            IsUnpackUserPackages = scanSettings.Java.IsUnpackUserPackages;
            UserPackagePrefixes = scanSettings.Java.UserPackagePrefixes;
            JavaVersion = scanSettings.Java.JavaVersion;

            ProjectType = scanSettings.DotNet.ProjectType;
            SolutionFile = scanSettings.DotNet.SolutionFile;

            Site = scanSettings.BlackBox.Site;
            Level = scanSettings.BlackBox.Level;
            ScanScope = scanSettings.BlackBox.ScanScope;
            // The header lists are assigned by reference, not copied, so adding to or removing
            // from them through either object shows up in both.
            CustomHeaders = scanSettings.BlackBox.CustomHeaders;
            Authentication = scanSettings.BlackBox.Authentication;
            ProxySettings = scanSettings.BlackBox.ProxySettings;

            RunAutocheckAfterScan = scanSettings.BlackBox.RunAutocheckAfterScan;
            AutocheckSite = scanSettings.BlackBox.AutocheckSite;
            AutocheckCustomHeaders = scanSettings.BlackBox.AutocheckCustomHeaders;
            AutocheckAuthentication = scanSettings.BlackBox.AutocheckAuthentication;
            AutocheckProxySettings = scanSettings.BlackBox.AutocheckProxySettings;
        }

        /// <summary>
        /// Not read or written by the constructor or UpdateScanSettings; its value exists only on
        /// this object.
        /// </summary>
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

        public string JavaParameters { get; set; }
        public bool IsUnpackUserPackages { get; set; }
        public string UserPackagePrefixes { get; set; }

        public JavaVersions JavaVersion { get; set; }

        /// <summary>
        /// Like ProjectName, this is outside the mapping to and from IScanSettings.
        /// </summary>
        public int PreprocessingTimeout { get; set; }

        public DotNetProjectType ProjectType { get; set; }
        public string SolutionFile { get; set; }

        public string Site { get; set; }

        public BlackBoxScanLevel Level { get; set; }

        public ScanScope ScanScope { get; set; }

        public List<string[]> CustomHeaders { get; set; }

        public BlackBoxAuthentication Authentication { get; set; }

        public BlackBoxProxySettings ProxySettings { get; set; }

        public bool RunAutocheckAfterScan { get; set; }

        public string AutocheckSite { get; set; }

        public List<string[]> AutocheckCustomHeaders { get; set; }

        public BlackBoxAuthentication AutocheckAuthentication { get; set; }

        public BlackBoxProxySettings AutocheckProxySettings { get; set; }

        /// <summary>
        /// Returns a ScanSettings that holds only what UpdateScanSettings writes. Any setting this
        /// class does not map keeps whatever value the ScanSettings constructor gives it.
        /// </summary>
        public ScanSettings ToScanSettings()
        {
            var scanSettings = new ScanSettings();
            UpdateScanSettings(scanSettings);
            return scanSettings;
        }

        /// <summary>
        /// Writes every mapped property into the matching section, replacing what was there,
        /// including with null or default values. It does not merge. For example, a null
        /// CustomHeaders here clears the headers in BlackBox. Settings not listed here are left as
        /// they were. Each section written to must be non-null.
        /// </summary>
        public void UpdateScanSettings(IScanSettings scanSettings)
        {
            scanSettings.Common.ProgrammingLanguage = ProgrammingLanguage;
            scanSettings.Common.ScanAppType = ScanAppType;
            scanSettings.Common.CustomParameters = CustomParameters;
            scanSettings.Common.UseSastRules = UseSastRules;
            scanSettings.Common.UseSecurityPolicies = UseSecurityPolicies;
            scanSettings.Common.SkipGitIgnoreFiles = SkipGitIgnoreFiles;

            scanSettings.Source.IsUsePublicAnalysisMethod = IsUsePublicAnalysisMethod;
            scanSettings.Source.IsDownloadDependencies = IsDownloadDependencies;

            scanSettings.Fingerprint.UseCustomYaraRules = UseCustomYaraRules;

            scanSettings.PmTaint.UseTaintAnalysis = UseTaintAnalysis;
            // Passes the nullable UsePmAnalysis through as it is. A value set to null here reaches
            // PmTaint unchanged.
            scanSettings.PmTaint.UsePmAnalysis = UsePmAnalysis;

            scanSettings.Java.JavaParameters = JavaParameters;
            scanSettings.Java.IsUnpackUserPackages = IsUnpackUserPackages;
            scanSettings.Java.UserPackagePrefixes = UserPackagePrefixes;
            scanSettings.Java.JavaVersion = JavaVersion;

            scanSettings.DotNet.ProjectType = ProjectType;
            scanSettings.DotNet.SolutionFile = SolutionFile;

            scanSettings.BlackBox.Site = Site;
            scanSettings.BlackBox.Level = Level;
            scanSettings.BlackBox.ScanScope = ScanScope;
            scanSettings.BlackBox.CustomHeaders = CustomHeaders;
            scanSettings.BlackBox.Authentication = Authentication;
            scanSettings.BlackBox.ProxySettings = ProxySettings;

            // The Autocheck settings are a second group of site, headers, authentication and proxy
            // values. Like the main BlackBox group above, they are copied one for one, with no
            // fallback to the main group when they are empty.
            scanSettings.BlackBox.RunAutocheckAfterScan = RunAutocheckAfterScan;
            scanSettings.BlackBox.AutocheckSite = AutocheckSite;
            scanSettings.BlackBox.AutocheckCustomHeaders = AutocheckCustomHeaders;
            scanSettings.BlackBox.AutocheckAuthentication = AutocheckAuthentication;
            scanSettings.BlackBox.AutocheckProxySettings = AutocheckProxySettings;
        }
    }
}
