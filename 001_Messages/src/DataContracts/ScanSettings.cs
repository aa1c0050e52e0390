/*
 * Holds every option of one scan in a single mutable object that travels through MessagePack under
 * string keys and through Newtonsoft JSON, and exposes itself through interface views such as
 * Source, Java, BlackBox and Common, each returning this same instance. Identity lives in Id: the
 * constructors never leave it empty, Clone gives a fresh one unless asCopy is set, and UpdateFrom
 * copies the other JSON-visible values from another settings object while keeping this Id.
 * Equals(IScanSettings) reads the other object only through those interface views, so any
 * IScanSettings implementation can be compared, and GetHashCode folds in many of the same fields.
 * Some members, such as ThreadCount, TempDir and SkipGitIgnoreFiles, are left out of both equality
 * and hashing.
 */
using Messages.AI2;
using Messages.Converters;
using Messages.DataContracts.Enums;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using AI.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts
{
    /// <summary>
    /// With keyAsPropertyName false and string Key attributes, MessagePack writes a map keyed by
    /// the names in each Key attribute, so renaming a key stops earlier serialized data from
    /// filling that property.
    /// </summary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class ScanSettings : IScanSettings, IEquatable<ScanSettings>
    {
        /// <summary>
        /// Use entry analysis point, related to Java analysis only.
        /// </summary>
        [Key("isUseEntryAnalysisPoint")]
        public bool IsUseEntryAnalysisPoint { get; set; } = true;
        
        /// <summary>
        /// Analysis engine: default value if wasn't set earlier or maven fails.
        /// If true - maven will be used if applicable; 
        /// if false - maven won't be used (no dependency resolution and unpacking) even if applicable.
        /// </summary>
        [Key("usePmAnalysis")]
        public bool? UsePmAnalysis { get; set; } = true;

        /// <summary>
        /// Both MessagePack and Newtonsoft build instances through this constructor, passing the
        /// stored id; the remaining properties are then filled through their setters.
        /// </summary>
        [SerializationConstructor]
        [JsonConstructor]
        public ScanSettings(Guid id)
        {
            // An empty stored id is replaced by a new Guid, so every instance ends up with a
            // non-empty Id, even one read from data whose id was Guid.Empty.
            Id = id == Guid.Empty ? Guid.NewGuid() : id;
        }
        
        /// <summary>
        /// Default Constructor. Generates <see cref="Id"/>
        /// </summary>
        public ScanSettings() : this(Guid.NewGuid())
        {
        }

        /// <summary>
        /// The private setter means only the constructors and Clone assign Id; UpdateFrom skips it
        /// through IgnorePopulatePropertiesContractResolver, and neither Equals nor GetHashCode
        /// looks at it.
        /// </summary>
        [Key("id")]
        public Guid Id { get; private set; }

        [Key("name")]
        public string Name { get; set; }

        [Key("scope")]
        public string Scope { get; set; }

        [JsonConverter(typeof(ProgrammingLanguageConverter))]
        [Key("programmingLanguage")]
        public ProgrammingLanguage ProgrammingLanguage { get; set; }

        [JsonConverter(typeof(ScanAppTypeConverter))]
        [Key("scanAppType")]
        public ScanAppType ScanAppType { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of JSON only: MessagePack still carries it, so Clone keeps the
        /// value, while UpdateFrom's JSON round trip leaves this object's own value untouched. It
        /// takes no part in Equals or GetHashCode.
        /// </summary>
        [Key("threadCount")]
        [JsonIgnore]
        public int ThreadCount { get; set; }

        /// <summary>
        /// Compared in Equals and hashed in GetHashCode with OrdinalIgnoreCase, so folders that
        /// differ only in letter case count as the same.
        /// </summary>
        [Key("rootFolder")]
        public string RootFolder { get; set; }
        
        /// <summary>
        /// Compared and hashed ignoring case, as are ActualScanTarget below and RootFolder above.
        /// </summary>
        [Key("scanTarget")]
        public string ScanTarget { get; set; }

        [Key("actualScanTarget")]
        public string ActualScanTarget { get; set; }

        /// <summary>
        /// Equals compares Site with OrdinalIgnoreCase.
        /// </summary>
        [Key("site")]
        public string Site { get; set; }

        [Key("javaParameters")]
        public string JavaParameters { get; set; }

        [Key("userPackagePrefixes")]
        public string UserPackagePrefixes { get; set; }

        [Key("isUnpackUserPackages")]
        public bool IsUnpackUserPackages { get; set; }

        [Key("isDownloadDependencies")]
        public bool IsDownloadDependencies { get; set; }

        [Key("isUsePublicAnalysisMethod")]
        public bool IsUsePublicAnalysisMethod { get; set; }

        /// <summary>
        /// Same serialization split as ThreadCount: kept by Clone, not copied by UpdateFrom, and
        /// left out of Equals and GetHashCode.
        /// </summary>
        [Key("scanUnitTimeout")]
        [JsonIgnore]
        public long ScanUnitTimeout { get; set; }

        [Key("customParameters")]
        public string CustomParameters { get; set; }

        [Key("isUseIssueScan")]
        public bool IsUseIssueScan { get; set; }

        [Key("isUseTaintScan")]
        public bool IsUseTaintScan { get; set; }

        [Key("isUsePatternmatchingScan")]
        public bool IsUsePatternmatchingScan { get; set; }
        
        /// <summary>
        /// Compared and hashed with StringComparer.OrdinalIgnoreCase, like SkipFilesFolders and
        /// ConfigurationFiles.
        /// </summary>
        [Key("skipFileFormats")]
        public IReadOnlyCollection<string> SkipFileFormats { get; set; }

        [Key("skipFilesFolders")]
        public IReadOnlyCollection<string> SkipFilesFolders { get; set; }

        [Key("configurationFiles")]
        public IList<string> ConfigurationFiles { get; set; }

        /// <summary>
        /// DisabledPatterns and EnabledPatterns are compared and hashed with default comparers, so
        /// unlike the file lists their letter case matters.
        /// </summary>
        [Key("disabledPatterns")]
        public IList<string> DisabledPatterns { get; set; }

        [Key("enabledPatterns")]
        public IList<string> EnabledPatterns { get; set; }

        [Key("disabledTypes")]
        public IReadOnlyCollection<string> DisabledTypes { get; set; }

        [Key("customYaraRules")]
        public string CustomYaraRules { get; set; }

        [Key("useDefaultFingerprints")]
        public bool UseDefaultFingerprints { get; set; }

        [Key("useCustomYaraRules")]
        public bool UseCustomYaraRules { get; set; }

        [Key("hideSuspectedVulnerabilities")]
        public bool HideSuspectedVulnerabilities { get; set; }

        [Key("level")]
        public BlackBoxScanLevel Level { get; set; }

        [Key("autocheckSite")]
        public string AutocheckSite { get; set; }

        /// <summary>
        /// Equals compares this list row by row through HeadersEquals, but GetHashCode folds in
        /// only CustomHeaders, not these.
        /// </summary>
        [Key("autocheckCustomHeaders")]
        public List<string[]> AutocheckCustomHeaders { get; set; }

        /// <summary>
        /// Each element is one header as a string array; HeadersEquals and AddHeadersHashCode treat
        /// the cells ordinally and in order.
        /// </summary>
        [Key("customHeaders")]
        public List<string[]> CustomHeaders { get; set; }

        [Key("authentication")]
        public BlackBoxAuthentication Authentication { get; set; }

        [Key("autocheckAuthentication")]
        public BlackBoxAuthentication AutocheckAuthentication { get; set; }

        [Key("configurationPath")]
        public string ConfigurationPath { get; set; }

        [Key("projectType")]
        public DotNetProjectType ProjectType { get; set; }

        [Key("solutionFile")]
        public string SolutionFile { get; set; }

        [Key("webSiteFolder")]
        public string WebSiteFolder { get; set; }

        [Key("isGraphEnabled")]
        public bool IsGraphEnabled { get; set; }

        [Key("proxySettings")]
        public BlackBoxProxySettings ProxySettings { get; set; }

        [Key("autocheckProxySettings")]
        public BlackBoxProxySettings AutocheckProxySettings { get; set; }

        [Key("sourceControlSettings")]
        public SourceControlSettings SourceControlSettings { get; set; }

        [Key("preprocessingTimeout")]
        public int PreprocessingTimeout { get; set; }

        /// <summary>
        /// Left out of Equals and GetHashCode, so two settings differing only here compare equal.
        /// </summary>
        [Key("useIncrementalScan")]
        public bool UseIncrementalScan { get; set; }

        [Key("sendEmailWithReportsAfterScan")]
        public bool SendEmailWithReportsAfterScan { get; set; }

        [Key("compressReport")]
        public bool CompressReport { get; set; }

        /// <summary>
        /// Compared as a nullable in Equals, so null differs from both false and true, unlike
        /// UsePmAnalysis, whose null is read as false.
        /// </summary>
        [Key("considerPreviousScan")]
        public bool? ConsiderPreviousScan { get; set; }

        [Key("fullRescanOnNewFilesAdded")]
        public bool FullRescanOnNewFilesAdded { get; set; }

        /// <summary>
        /// Use data flow analysis.
        /// </summary>
        [Key("useTaintAnalysis")]
        public bool UseTaintAnalysis { get; set; }

        /// <summary>
        /// Disable interpret cores of the javascript scan.
        /// </summary>
        [Key("disableInterpretCores")]
        public bool DisableInterpretCores { get; set; }

        /// <summary>
        /// Custom temporary directory. Will be used as a root for all temporary files used during the scan.
        /// </summary>
        [Key("tempDir")]
        public string TempDir { get; set; }
        
        /// <summary>
        /// Hashed by its int value and compared directly in Equals.
        /// </summary>
        [Key("javaVersion")]
        public JavaVersions JavaVersion { get; set; }
        
        /// <summary>
        /// Equals compares BindAddress ignoring case; GetHashCode does not include it.
        /// </summary>
        [Key("bindAddress")]
        public string BindAddress { get; set; }

        [Key("runAutocheckAfterScan")]
        public bool RunAutocheckAfterScan { get; set; }

        [Key("reportMailSenderParameters")]
        public ReportMailSenderParameters ReportMailSenderParameters { get; set; }

        /// <summary>
        /// Determines whether to use issue tracker integration.
        /// </summary>
        [Key("useIssueTrackerIntegration")]
        public bool UseIssueTrackerIntegration { get; set; }

        [Key("scanScope")]
        public ScanScope ScanScope { get; set; }

        /// <summary>
        /// JSON-ignored like ThreadCount: kept by Clone, not copied by UpdateFrom, and outside
        /// Equals and GetHashCode.
        /// </summary>
        [Key("javaScriptProjectFolder")]
        [JsonIgnore]
        public string JavaScriptProjectFolder { get; set; }

        /// <summary>
        /// Determines whether to use secure policies
        /// </summary>
        [Key("useSecurityPolicies")]
        public bool UseSecurityPolicies { get; set; }

        [Key("fileFolderExclusions")]
        public string FileFolderExclusions { get; set; }

        /// <summary>
        /// Determines whether to run sast rules.
        /// </summary>
        [Key("useSastRules")]
        public bool UseSastRules { get; set; }

        [Key("sourceSettings")]
        public SourceSettings SourceSettings { get; set; }

        /// <summary>
        /// Like TempDir and UseIncrementalScan, this flag is outside Equals and GetHashCode.
        /// </summary>
        [Key("skipGitIgnoreFiles")]
        public bool SkipGitIgnoreFiles { get; set; }

        #region Composite

        /// <summary>
        /// Source scan settings. Use, when <see cref="Common.ScanAppType"/> has flag <see cref="ScanAppType.Source"/>.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ISourceScanSettings Source => this;

        /// <summary>
        /// Java scan settings.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IJavaSettings Java => this;

        /// <summary>
        /// JavaScript scan settings.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IJavaScriptSettings JavaScript => this;

        /// <summary>
        /// Dot Net scan settings.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ICSharpSettings DotNet => this;

        /// <summary>
        /// Php scan settings.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IPhpSettings PHP => this;

        /// <summary>
        /// Binary scan settings.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IBinarySettings Binary => this;

        /// <summary>
        /// Common configuration and properties used by .NET, Java, JavaScript, PHP and Binary scans.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IConfigSettings Configuration => this;

        /// <summary>
        /// PmTaint Java and JavaScript scan settings.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IPmTaintSettings PmTaint => this;

        /// <summary>
        /// Fingerprint scan (Java, JavaScript and Binary) settings.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IFingerprintSettings Fingerprint => this;

        /// <summary>
        /// Black box scan settings. Use, when <see cref="Common.ScanAppType"/> has flag <see cref="ScanAppType.BlackBox"/>.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IBlackBoxSettings BlackBox => this;

        /// <summary>
        /// Common configuration and properties used by all scans.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ICommonSettings Common => this;

        #endregion Composite

        /// <param name="asCopy">False if new <see cref="Id"/> required.</param>
        public IScanSettings Clone(bool asCopy = false)
        {
            // A MessagePack serialize and deserialize round trip gives a deep copy of every Key
            // member, including JSON-ignored ones, and the result passes through the Guid
            // constructor, so it starts with this object's Id.
            var clone = MessagePackSerializer.Deserialize<ScanSettings>(MessagePackSerializer.Serialize(this));
            
            // The default asCopy false gives the clone its own Id; asCopy true keeps the shared
            // Id. Equals ignores Id, so either way the clone compares equal to this object.
            if (!asCopy) clone.Id = Guid.NewGuid();
            
            // The clone is returned as IScanSettings, so callers needing ScanSettings members must
            // cast.
            return clone;
        }

        /// <summary>
        /// IgnoreMember keeps this computed flag out of MessagePack data; it is always derived from
        /// ScanAppType.
        /// </summary>
        [IgnoreMember]
        public bool IsStaticScanEnabled
        {
            get
            {
                var scanAppType = ScanAppType;
                // Only the BlackBox bit is cleared and everything else kept; for example
                // Source|BlackBox becomes Source, which is not None, so the result is true.
                scanAppType &= ~ScanAppType.BlackBox;
                return !scanAppType.Equals(ScanAppType.None);
            }
        }

        /// <summary>
        /// Reads just the BlackBox bit, so this and IsStaticScanEnabled can both be true for a
        /// combined ScanAppType.
        /// </summary>
        [IgnoreMember]
        public bool IsBlackBoxScanEnabled => ScanAppType.HasFlag(ScanAppType.BlackBox);

        /// <summary>
        /// Copies another settings object into this one in place while keeping this object's Id.
        /// </summary>
        public void UpdateFrom(IScanSettings settings)
        {
            // The source is written to JSON and then read back onto this instance. Replace makes
            // lists and nested objects be swapped for new ones instead of merged into the existing
            // ones, and the contract resolver drops Id. Members marked JsonIgnore, such as
            // ThreadCount, are not in the JSON when the source is a ScanSettings, so they keep
            // their current values here.
            JsonConvert.PopulateObject(
                JsonConvert.SerializeObject(settings),
                this,
                new JsonSerializerSettings
                {
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    ContractResolver = IgnorePopulatePropertiesContractResolver.Instance
                });
        }

        /// <summary>
        /// Seeds AI.Common's HashCode with a fixed constant and chains each field in a set order.
        /// Path-like fields and file lists use OrdinalIgnoreCase, as Equals does for them, and
        /// SolutionFile and WebSiteFolder are normalized first, so the same path written two ways
        /// hashes alike.
        /// </summary>
        public override int GetHashCode()
        {
            // Folds each header row into the hash as an ordinal string sequence; a null list
            // leaves the hash unchanged.
            HashCode AddHeadersHashCode(HashCode taretHashCode, List<string[]> headers)
            {
                if (headers != null)
                {
                    for (var i = 0; i < headers.Count; i++)
                    {
                        // Rows are added one after another, so the same headers in a different
                        // order give a different hash, matching HeadersEquals, which compares by
                        // index.
                        taretHashCode = taretHashCode.AddEnumerable(headers[i], StringComparer.Ordinal);
                    }
                }

                return taretHashCode;
            }

            var hashCode = new HashCode(-1687810030)
                .AddText(Name)
                .Add(ReportMailSenderParameters)
                .AddText(Scope)
                .Add(ProgrammingLanguage)
                .Add((uint) ScanAppType)
                .AddText(RootFolder, StringComparer.OrdinalIgnoreCase)
                .AddText(ScanTarget, StringComparer.OrdinalIgnoreCase)
                .AddText(ActualScanTarget, StringComparer.OrdinalIgnoreCase)
                .AddText(Site)
                .AddText(JavaParameters)
                .AddText(UserPackagePrefixes)
                .Add(IsUnpackUserPackages)
                .Add(IsDownloadDependencies)
                .Add(IsUsePublicAnalysisMethod)
                .Add(IsUseEntryAnalysisPoint)
                .AddText(CustomParameters)
                .Add(IsUseIssueScan)
                .Add(IsUseTaintScan)
                .Add(IsUsePatternmatchingScan)
                .AddEnumerable(SkipFileFormats, StringComparer.OrdinalIgnoreCase)
                .AddEnumerable(SkipFilesFolders, StringComparer.OrdinalIgnoreCase)
                .AddEnumerable(ConfigurationFiles, StringComparer.OrdinalIgnoreCase)
                .AddEnumerable(DisabledPatterns)
                .AddEnumerable(EnabledPatterns)
                .AddEnumerable(DisabledTypes)
                .AddText(CustomYaraRules)
                .Add(UseDefaultFingerprints)
                .Add(UseCustomYaraRules)
                .Add(HideSuspectedVulnerabilities)
                .Add(Level)
                .Add(ScanScope)
                .Add(Authentication)
                .AddText(ConfigurationPath, StringComparer.OrdinalIgnoreCase)
                .Add(ProjectType)
                .AddText(NormalizeRelativePath(SolutionFile), StringComparer.OrdinalIgnoreCase)
                .AddText(NormalizeRelativePath(WebSiteFolder), StringComparer.OrdinalIgnoreCase)
                .Add(IsGraphEnabled)
                .Add(ProxySettings)
                .Add(SourceControlSettings)
                .Add(SourceSettings)
                .Add(PreprocessingTimeout)
                .Add(SendEmailWithReportsAfterScan)
                .Add(RunAutocheckAfterScan)
                .Add(CompressReport)
                .Add(ConsiderPreviousScan)
                .Add(FullRescanOnNewFilesAdded)
                .Add(UsePmAnalysis)
                .Add(UseTaintAnalysis)
                .Add(DisableInterpretCores)
                .Add((int) JavaVersion)
                .Add(UseIssueTrackerIntegration)
                .Add(UseSecurityPolicies)
                .Add(UseSastRules)
                .Add(FileFolderExclusions);
            // CustomHeaders are added after all scalar fields because the list needs the loop in
            // AddHeadersHashCode rather than a single chained call.
            hashCode = AddHeadersHashCode(hashCode, CustomHeaders);
            // The explicit conversion turns the accumulated HashCode into the int that GetHashCode
            // must return.
            return (int) hashCode;
        }

        /// <summary>
        /// Only a runtime ScanSettings can match here; the comparison itself goes through the
        /// SafeEquals extension.
        /// </summary>
        public override bool Equals(object obj) => obj is ScanSettings other 
                                                   && this.SafeEquals(other);
        
        /// <summary>
        /// The cast routes the call to the IScanSettings overload; without it this method would
        /// call itself.
        /// </summary>
        public bool Equals(ScanSettings other) => Equals((IScanSettings) other);

        /// <summary>
        /// Compares field by field, reading the other object only through its interface views, so
        /// it also works with other IScanSettings implementations.
        /// </summary>
        public bool Equals(IScanSettings other)
        {
            // Sets not as soon as a difference is found and stops there. Two null lists are equal,
            // a null and a non-null list are not, and lists must have the same count.
            bool HeadersEquals(List<string[]> source, List<string[]> target)
            {
                // For example, a null source with an empty target list makes not true, so the
                // lists differ even though neither has rows.
                var not = 
                    source == null && target != null ||
                    source != null && target == null ||
                    source != null && target != null && source.Count != target.Count;
                
                if (!not && source != null)
                {
                    // The && !not condition ends the row loop at the first differing row instead
                    // of checking the rest.
                    for (var i = 0; i < source.Count && !not; i++)
                    {
                        var sourceArray = source[i];
                        // Indexing target is safe here because the counts were checked equal
                        // above.
                        var target2Array = target[i];
                        
                        // Rows follow the same rule as the lists: both null match, one null does
                        // not, and lengths must agree.
                        not = 
                            sourceArray == null && target2Array != null ||
                            sourceArray != null && target2Array == null ||
                            sourceArray != null && target2Array != null && sourceArray.Length != target2Array.Length;
                        
                        if (!not && sourceArray != null)
                        {
                            for (var j = 0; j < sourceArray.Length && !not; j++)
                            {
                                // Cells are compared ordinally, so ["Accept","x"] and
                                // ["accept","x"] make the rows differ.
                                not = !sourceArray[j].OrdinalEquals(target2Array[j]);
                            }
                        }
                    }
                }

                // not is still false only when every list, row and cell matched.
                return !not;
            }
            
            // A null other gives false. UsePmAnalysis is read with GetValueOrDefault, so null and
            // false match but null and true do not, even though the property starts as true.
            // SolutionFile and WebSiteFolder are normalized on both sides before an
            // OrdinalIgnoreCase comparison.
            return other != null 
                   && Name.OrdinalEquals(other.Name)
                   && ReportMailSenderParameters.SafeEquals(other.ReportMailSenderParameters)
                   && UseSecurityPolicies == other.Common.UseSecurityPolicies
                   && Scope.OrdinalEquals(other.Common.Scope)
                   && ProgrammingLanguage == other.Common.ProgrammingLanguage
                   && ScanAppType == other.Common.ScanAppType
                   && RootFolder.OrdinalIgnoreCaseEquals(other.Common.RootFolder)
                   && SourceSettings.SafeEquals(other.Common.SourceSettings)
                   && ScanTarget.OrdinalIgnoreCaseEquals(other.Common.ScanTarget)
                   && ActualScanTarget.OrdinalIgnoreCaseEquals(other.Common.ActualScanTarget)
                   && Site.OrdinalIgnoreCaseEquals(other.Common.Site)
                   && SkipFileFormats.SafeSequenceEqual(other.Common.SkipFileFormats, StringComparer.OrdinalIgnoreCase)
                   && SkipFilesFolders.SafeSequenceEqual(other.Common.SkipFilesFolders, StringComparer.OrdinalIgnoreCase, true)
                   && HideSuspectedVulnerabilities == other.Common.HideSuspectedVulnerabilities
                   && SourceControlSettings.SafeEquals(other.Common.SourceControlSettings)
                   && PreprocessingTimeout == other.Common.PreprocessingTimeout
                   && SendEmailWithReportsAfterScan == other.Common.SendEmailWithReportsAfterScan
                   && RunAutocheckAfterScan == other.Common.RunAutocheckAfterScan
                   && CompressReport == other.Common.CompressReport
                   && ConsiderPreviousScan == other.Common.ConsiderPreviousScan
                   && UseIssueTrackerIntegration == other.Common.UseIssueTrackerIntegration
                   && DisabledTypes.SafeSequenceEqual(other.Common.DisabledTypes)
                   && FileFolderExclusions.OrdinalIgnoreCaseEquals(other.Common.FileFolderExclusions)
                   && UseSecurityPolicies == other.Common.UseSecurityPolicies
                   && UseSastRules == other.Common.UseSastRules
                   && IsUnpackUserPackages == other.Source.IsUnpackUserPackages
                   && IsDownloadDependencies == other.Source.IsDownloadDependencies
                   && IsUsePublicAnalysisMethod == other.Source.IsUsePublicAnalysisMethod
                   && IsUseEntryAnalysisPoint == other.Source.IsUseEntryAnalysisPoint
                   && CustomParameters.OrdinalEquals(other.Source.CustomParameters)
                   && IsGraphEnabled == other.Source.IsGraphEnabled
                   && JavaParameters.OrdinalEquals(other.Java.JavaParameters)
                   && JavaVersion == other.Java.JavaVersion
                   && UserPackagePrefixes.OrdinalEquals(other.Java.UserPackagePrefixes)
                   && IsUseIssueScan == other.Binary.IsUseIssueScan
                   && IsUseTaintScan == other.Binary.IsUseTaintScan
                   && IsUsePatternmatchingScan == other.Binary.IsUsePatternmatchingScan
                   && ConfigurationFiles.SafeSequenceEqual(other.Configuration.ConfigurationFiles, StringComparer.OrdinalIgnoreCase)
                   && DisabledPatterns.SafeSequenceEqual(other.PmTaint.DisabledPatterns)
                   && EnabledPatterns.SafeSequenceEqual(other.PmTaint.EnabledPatterns)
                   && UsePmAnalysis.GetValueOrDefault() == other.PmTaint.UsePmAnalysis.GetValueOrDefault()
                   && UseTaintAnalysis == other.PmTaint.UseTaintAnalysis
                   && CustomYaraRules.OrdinalEquals(other.Fingerprint.CustomYaraRules)
                   && UseDefaultFingerprints == other.Fingerprint.UseDefaultFingerprints
                   && UseCustomYaraRules == other.Fingerprint.UseCustomYaraRules
                   && Level == other.BlackBox.Level
                   && ScanScope == other.BlackBox.ScanScope
                   && HeadersEquals(CustomHeaders, other.BlackBox.CustomHeaders)
                   && Authentication.SafeEquals(other.BlackBox.Authentication)
                   && ConfigurationPath.OrdinalIgnoreCaseEquals(other.BlackBox.ConfigurationPath)
                   && ProxySettings.SafeEquals(other.BlackBox.ProxySettings)
                   && BindAddress.OrdinalIgnoreCaseEquals(other.BlackBox.BindAddress)
                   && AutocheckSite.OrdinalEquals(other.BlackBox.AutocheckSite)
                   && HeadersEquals(AutocheckCustomHeaders, other.BlackBox.AutocheckCustomHeaders)
                   && AutocheckAuthentication.SafeEquals(other.BlackBox.AutocheckAuthentication)
                   && AutocheckProxySettings.SafeEquals(other.BlackBox.AutocheckProxySettings)
                   && ProjectType == other.DotNet.ProjectType
                   && NormalizeRelativePath(SolutionFile).OrdinalIgnoreCaseEquals(NormalizeRelativePath(other.DotNet.SolutionFile))
                   && NormalizeRelativePath(WebSiteFolder).OrdinalIgnoreCaseEquals(NormalizeRelativePath(other.DotNet.WebSiteFolder));
        }
        
        /// <summary>
        /// Newtonsoft contract resolver used only by UpdateFrom to skip properties that populating
        /// must not overwrite.
        /// </summary>
        private sealed class IgnorePopulatePropertiesContractResolver : DefaultContractResolver
        {
            /// <summary>
            /// CLR member names to skip; it holds only Id.
            /// </summary>
            private static readonly HashSet<string> _ignorePopulateProperties;
            /// <summary>
            /// Lazy builds the single resolver on first use of Instance and hands that same object
            /// to every later call.
            /// </summary>
            private static readonly Lazy<IContractResolver> _instance;

            /// <summary>
            /// The static constructor fills both fields before Instance can be read.
            /// </summary>
            static IgnorePopulatePropertiesContractResolver()
            {
                // nameof(Id) gives the C# member name, which is what CreateProperties matches
                // against UnderlyingName.
                _ignorePopulateProperties = new HashSet<string> { nameof(Id) };
                _instance = new Lazy<IContractResolver>(() => new IgnorePopulatePropertiesContractResolver());
            }

            /// <summary>
            /// The private constructor leaves Instance as the only way to get a resolver.
            /// </summary>
            private IgnorePopulatePropertiesContractResolver()
            {
            }

            #region IgnorePopulatePropertiesContractResolver interface

            /// <summary>
            /// Reused by every UpdateFrom call, so Newtonsoft can cache the contracts it builds.
            /// </summary>
            public static IContractResolver Instance => _instance.Value;

            #endregion IgnorePopulatePropertiesContractResolver interface

            #region DefaultContractResolver overrides

            /// <summary>
            /// Builds the normal property list and then flags the listed names as ignored for
            /// ScanSettings only.
            /// </summary>
            protected override IList<JsonProperty> CreateProperties(Type type,
                MemberSerialization memberSerialization)
            {
                var properties = base.CreateProperties(type, memberSerialization);
                // The type check keeps nested objects, such as SourceSettings, from losing a
                // property that happens to be called Id.
                if (type == typeof(ScanSettings))
                {
                    // Matching on UnderlyingName ties the rule to the C# property, not to whatever
                    // name it has in JSON.
                    foreach (var property in properties.Where(x => _ignorePopulateProperties.Contains(x.UnderlyingName)))
                    {
                        // Ignored properties are neither written nor read, so populating leaves
                        // the target's Id as it was.
                        property.Ignored = true;
                    }
                }
                
                return properties;
            }

            #endregion DefaultContractResolver overrides
        }

        /// <summary>
        /// Runs a path through AsPath and TrimStartCurrentDirectoryNotation so Equals and
        /// GetHashCode handle SolutionFile and WebSiteFolder in the same normalized form; both
        /// sides of any comparison must go through it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private string NormalizeRelativePath(string path)
            => path.AsPath().TrimStartCurrentDirectoryNotation().ToString();
    }
}
