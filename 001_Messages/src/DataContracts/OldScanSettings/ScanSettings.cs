/*
 * Holds one scan's settings as a single mutable object that is stored with MessagePack under
 * string keys and with Newtonsoft JSON. The per-language and per-scan-type views (Java, DotNet,
 * BlackBox, Common and so on) all return this same instance, so a write through any view changes
 * the shared state. Clone copies the object by a MessagePack round trip, and UpdateFrom overwrites
 * it by a JSON round trip that uses the nested contract resolver to keep the current Id. Equals
 * and GetHashCode compare a chosen subset of the settings, with case rules per field and relative
 * paths normalized first.
 */
using AI.Common;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using MessagePack;
using Messages.AI2;
using Messages.DataContracts.OldScanSettings.Abstract;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Messages.Serialization.JsonConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Utilities.Common.Extensions;
using AI.Common.PathUtils;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.OldScanSettings
{
  [MessagePackObject(false)]
  public partial class ScanSettings : IScanSettings, IEquatable<IScanSettings>, IEquatable<ScanSettings>,
    IJavaSettings, IJavaScriptSettings, IPythonSettings, ICSharpSettings, IPhpSettings, IBinarySettings, IPmTaintSettings, IConfigSettings, IBlackBoxSettings
  {
    /// <summary>
    /// Starts true on every constructed instance, while the other boolean settings start false.
    /// </summary>
    [Key("isUseEntryAnalysisPoint")]
    public bool IsUseEntryAnalysisPoint { get; set; } = true;
    
    /// <summary>
    /// Both serializers build instances through this constructor and pass in the stored id. The
    /// other members are assigned after it runs, and Id's setter is private, so this constructor
    /// and Clone are the only places that set Id.
    /// </summary>
    [SerializationConstructor]
    [JsonConstructor]
    public ScanSettings(Guid id)
    {
      // Guid.Empty becomes a fresh random id, so data that carries an empty id never yields an
      // object with an empty Id; any other value is kept as is.
      Id = id == Guid.Empty ? Guid.NewGuid() : id;
    }

    /// <summary>
    /// Gives each new object its own random id, going through the same Guid.Empty check as the main
    /// constructor.
    /// </summary>
    public ScanSettings() : this(Guid.NewGuid())
    {
    }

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
    /// Left out of JSON, so UpdateFrom does not carry it over, while Clone does copy it through
    /// MessagePack; it also takes no part in Equals or GetHashCode.
    /// </summary>
    [Key("threadCount")]
    [JsonIgnore]    
    public int ThreadCount { get; set; }

    [Key("rootFolder")]
    public string RootFolder { get; set; }

    [Key("scanTarget")]
    public string ScanTarget { get; set; }
    
    [Key("actualScanTarget")]
    public string ActualScanTarget { get; set; }
    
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
    /// Like ThreadCount, this is not in JSON, so it survives Clone but not UpdateFrom, and it does
    /// not affect equality.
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
    
    [Key("skipFileFormats")]
    public IReadOnlyCollection<string> SkipFileFormats { get; set; }
    
    [Key("skipFilesFolders")]
    public IReadOnlyCollection<string> SkipFilesFolders { get; set; }
    
    [Key("configurationFiles")]
    public IList<string> ConfigurationFiles { get; set; }

    [Key("disabledPatterns")]
    public IList<string> DisabledPatterns { get; set; }

    [Key("enabledPatterns")]
    public IList<string> EnabledPatterns { get; set; }

    [Key("disabledTypes")]
    public IReadOnlyCollection<string> DisabledTypes { get; set; }

    [Key("useCustomPmRules")]
    public bool UseCustomPmRules { get; set; }

    [Key("hideSuspectedVulnerabilities")]
    public bool HideSuspectedVulnerabilities { get; set; }
    
    [Key("level")]
    public BlackBoxScanLevel Level { get; set; }
        
    [Key("sslCheck")]
    public bool SslCheck { get; set; }
    
    [Key("blackListedAddresses")]
    public IReadOnlyCollection<BlackBoxAddress> BlackListedAddresses { get; set; }

    [Key("whiteListedAddresses")]
    public IReadOnlyCollection<BlackBoxAddress> WhiteListedAddresses { get; set; }

    /// <summary>
    /// Each entry is one string array; equality compares the arrays in list order and their strings
    /// ordinally, position by position.
    /// </summary>
    [Key("customHeaders")]
    public List<string[]> CustomHeaders { get; set; }

    [Key("authentication")]
    public BlackBoxAuthentication Authentication { get; set; }
        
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

    [Key("sourceControlSettings")]
    public SourceControlSettings SourceControlSettings { get; set; }

    [Key("preprocessingTimeout")]
    public int PreprocessingTimeout { get; set; }

    [Key("useIncrementalScan")]
    public bool UseIncrementalScan { get; set; }
    
    [Key("sendEmailWithReportsAfterScan")]
    public bool SendEmailWithReportsAfterScan { get; set; }
    
    [Key("compressReport")]
    public bool CompressReport { get; set; }
    
    /// <summary>
    /// Nullable, and Equals compares it with ==, so null and false count as different values.
    /// </summary>
    [Key("considerPreviousScan")]
    public bool? ConsiderPreviousScan { get; set; }

    [Key("fullRescanOnNewFilesAdded")]
    public bool FullRescanOnNewFilesAdded { get; set; }

    // Pm Taint settings
    [Key("useTaintAnalysis")]
    public bool UseTaintAnalysis { get; set; }

    [Key("usePmAnalysis")]
    public bool UsePmAnalysis { get; set; }

    [Key("tempDir")]
    public string TempDir { get; set; }
        
    [Key("javaVersion")]
    public JavaVersions JavaVersion { get; set; }
    
    [Key("bindAddress")]
    public string BindAddress { get; set; }
    
    [Key("runAutocheckAfterScan")]
    public bool RunAutocheckAfterScan { get; set; }
    
    [Key("reportMailSenderParameters")]
    public ReportMailSenderParameters ReportMailSenderParameters { get; set; }
    
    [Key("useIssueTrackerIntegration")]
    public bool UseIssueTrackerIntegration { get; set; }

    [Key("scanScope")]
    public ScanScope ScanScope { get; set; }
    
    /// <summary>
    /// Not in JSON and not in equality, so only MessagePack copies it.
    /// </summary>
    [Key("javaScriptProjectFolder")]
    [JsonIgnore]    
    public string JavaScriptProjectFolder { get; set; }
    
    [Key("useSecurityPolicies")]
    public bool UseSecurityPolicies { get; set; }

    [Key("fileFolderExclusions")]
    public string FileFolderExclusions { get; set; }

    [Key("useSastRules")]
    public bool UseSastRules { get; set; }

    [Key("sourceSettings")]
    public SourceSettings SourceSettings { get; set; }

    [Key("skipGitIgnoreFiles")]
    public bool SkipGitIgnoreFiles { get; set; }

    /// <summary>
    /// All of these view properties return this rather than a copy. They are hidden from both
    /// serializers, which keeps the object from serializing itself again through them. Equals reads
    /// the other object through these views, so any IScanSettings implementation can be compared by
    /// category.
    /// </summary>
    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ISourceScanSettings Source => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IJavaSettings Java => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IJavaScriptSettings JavaScript => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IPythonSettings Python => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ICSharpSettings DotNet => this;

    /// <summary>
    /// Returns the same ICSharpSettings view as DotNet, so both names expose identical values.
    /// </summary>
    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ICSharpSettings JsaDotNet => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IPhpSettings PHP => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IBinarySettings Binary => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IPmTaintSettings PmTaint => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IConfigSettings Configuration => this;

    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IBlackBoxSettings BlackBox => this;
    
    [JsonIgnore]
    [IgnoreMember]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ICommonSettings Common => this;

    /// <summary>
    /// Serializing and then deserializing rebuilds every keyed member, including nested objects,
    /// from bytes, so the copy shares no mutable state with this instance. With asCopy false the
    /// copy gets a new Id; with asCopy true it keeps this Id. Equals ignores Id, so either result
    /// compares equal to the source.
    /// </summary>
    public IScanSettings Clone(bool asCopy = false)
    {
      // Standard options use the attribute-based resolver, so the Key names above decide the
      // layout and the IgnoreMember views are skipped.
      var options = MessagePackSerializerOptions.Standard;
      var newSettings = MessagePackSerializer.Deserialize<ScanSettings>(MessagePackSerializer.Serialize(this, options), options);
      // The deserialized copy already holds this Id, because the constructor received it; this
      // step replaces it only for a non-copy clone.
      if(!asCopy)
        newSettings.Id = Guid.NewGuid();
      return newSettings;
    }

    /// <summary>
    /// Masks off the BlackBox flag and checks whether any other flag remains. For example, BlackBox
    /// alone gives false, BlackBox plus any other flag gives true, and None gives false.
    /// </summary>
    [IgnoreMember]
    public bool IsStaticScanEnabled => !((ScanAppType & ~ScanAppType.BlackBox) == ScanAppType.None);    
    
    /// <summary>
    /// True whenever the BlackBox flag is set, whatever other flags are set alongside it.
    /// </summary>
    [IgnoreMember]
    public bool IsBlackBoxScanEnabled => (ScanAppType & ScanAppType.BlackBox) == ScanAppType.BlackBox;

    public void UpdateFrom(IScanSettings settings)
    {
      // SerializeObject writes the runtime type of settings, and PopulateObject writes those
      // values onto this instance. Replace makes lists and nested objects be swapped for new ones
      // instead of merged into the existing instances. Members marked JsonIgnore are never
      // written, so they keep this object's values. The resolver drops Id on both the writing and
      // the reading side, so this object keeps its own identity.
      JsonConvert.PopulateObject(JsonConvert.SerializeObject(settings), this, new JsonSerializerSettings
        {
          ObjectCreationHandling = ObjectCreationHandling.Replace,
          ContractResolver = IgnorePopulatePropertiesContractResolver.Instance
        });
    }

    /// <summary>
    /// Changes only the contract built for ScanSettings itself; nested setting types serialize as
    /// they would with the default resolver.
    /// </summary>
    private sealed class IgnorePopulatePropertiesContractResolver : DefaultContractResolver
    {
      /// <summary>
      /// Matched against JsonProperty.UnderlyingName, so it holds CLR member names such as "Id"
      /// rather than the JSON key names.
      /// </summary>
      private static readonly HashSet<string> _ignorePopulateProperties;

      static IgnorePopulatePropertiesContractResolver()
      {
        _ignorePopulateProperties = new HashSet<string>
        {
          nameof(Id)
        };
      }

      /// <summary>
      /// One shared resolver instance; DefaultContractResolver caches the contracts it builds per
      /// instance, so reusing it avoids rebuilding the ScanSettings contract on every UpdateFrom
      /// call.
      /// </summary>
      private static readonly Lazy<IContractResolver> _instance = new Lazy<IContractResolver>(() => new IgnorePopulatePropertiesContractResolver());

      public static IContractResolver Instance => _instance.Value;

      private IgnorePopulatePropertiesContractResolver()
      {
      }

      /// <summary>
      /// Setting Ignored hides a property from both reading and writing. Suppose settings in
      /// UpdateFrom is another IScanSettings type: its Id may still be written to JSON, but the
      /// ScanSettings contract never reads it back.
      /// </summary>
      protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
      {
        var properties = base.CreateProperties(type, memberSerialization);

        if (type == typeof(ScanSettings))
        {
          foreach (var property in properties.Where(x => _ignorePopulateProperties.Contains(x.UnderlyingName)))
          {
            property.Ignored = true;
          }
        }

        return properties;
      }
    }

    /// <summary>
    /// Starts from a fixed seed and folds in each member in a set order. Strings use
    /// case-insensitive comparers for the path-like fields, and the solution and web-site paths are
    /// normalized the same way Equals normalizes them. Several members that Equals ignores, such as
    /// Id, ThreadCount and TempDir, are left out here as well.
    /// </summary>
    public override int GetHashCode()
    { 
      // Adds each header array's strings in order with ordinal comparison, so a change in case or
      // order inside a header changes the hash.
      HashCode AddHeadersHashCode(HashCode targetHashCode, List<string[]> headers)
      {
        if (headers != null)
          for (var i = 0; i < headers.Count; i++)
            targetHashCode = targetHashCode.AddEnumerable(CustomHeaders[i], StringComparer.Ordinal);

        return targetHashCode;
      }
      
      // The alias at the top makes this AI.Common.HashCode, which is built here from an int seed.
      HashCode hashCode = -1687810030;

      hashCode = hashCode.AddText(Name);
      hashCode = hashCode.Add(ReportMailSenderParameters);
      hashCode = hashCode.AddText(Scope);
      // Enums are cast to their numeric values before hashing.
      hashCode = hashCode.Add((int)ProgrammingLanguage);
      hashCode = hashCode.Add((uint)ScanAppType);
      hashCode = hashCode.AddText(RootFolder, StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.AddText(ScanTarget, StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.AddText(ActualScanTarget, StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.AddText(Site);
      hashCode = hashCode.AddText(JavaParameters);
      hashCode = hashCode.AddText(UserPackagePrefixes);
      hashCode = hashCode.Add(IsUnpackUserPackages);
      hashCode = hashCode.Add(IsDownloadDependencies);
      hashCode = hashCode.Add(IsUsePublicAnalysisMethod);
      hashCode = hashCode.Add(IsUseEntryAnalysisPoint);
      hashCode = hashCode.AddText(CustomParameters);
      hashCode = hashCode.Add(IsUseIssueScan);
      hashCode = hashCode.Add(IsUseTaintScan);
      hashCode = hashCode.Add(IsUsePatternmatchingScan);
      hashCode = hashCode.AddEnumerable(SkipFileFormats, StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.AddEnumerable(SkipFilesFolders, StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.AddEnumerable(ConfigurationFiles, StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.AddEnumerable(DisabledPatterns);
      hashCode = hashCode.AddEnumerable(EnabledPatterns);
      hashCode = hashCode.AddEnumerable(DisabledTypes);
      hashCode = hashCode.Add(UseCustomPmRules);
      hashCode = hashCode.Add(HideSuspectedVulnerabilities);
      hashCode = hashCode.Add((int)Level);
      hashCode = hashCode.Add((byte)ScanScope);
      hashCode = hashCode.Add(Authentication);
      hashCode = hashCode.AddText(ConfigurationPath, StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.Add((int)ProjectType);
      // Paths go through NormalizeRelativePath first, so two spellings that Equals treats as equal
      // are hashed from the same normalized text.
      hashCode = hashCode.AddText(NormalizeRelativePath(SolutionFile), StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.AddText(NormalizeRelativePath(WebSiteFolder), StringComparer.OrdinalIgnoreCase);
      hashCode = hashCode.Add(IsGraphEnabled);
      hashCode = hashCode.Add(ProxySettings);
      hashCode = hashCode.Add(SourceControlSettings);
      hashCode = hashCode.Add(SourceSettings);
      hashCode = hashCode.Add(PreprocessingTimeout);
      hashCode = hashCode.Add(SendEmailWithReportsAfterScan);
      hashCode = hashCode.Add(RunAutocheckAfterScan);
      hashCode = hashCode.Add(CompressReport);
      hashCode = hashCode.Add(ConsiderPreviousScan);
      hashCode = hashCode.Add(FullRescanOnNewFilesAdded);
      hashCode = hashCode.Add(UsePmAnalysis);
      hashCode = hashCode.Add(UseTaintAnalysis);
      hashCode = hashCode.Add((int)JavaVersion);
      hashCode = hashCode.Add(UseIssueTrackerIntegration);
      hashCode = hashCode.Add(UseSecurityPolicies);
      hashCode = hashCode.Add(UseSastRules);
      hashCode = hashCode.Add(FileFolderExclusions);

      // Headers are added last, once per header array, and a null list adds nothing.
      hashCode = AddHeadersHashCode(hashCode, CustomHeaders);

      // Converts the accumulated AI.Common.HashCode back to a plain int.
      return (int)hashCode;
    }

    /// <summary>
    /// Only a ScanSettings instance can match here; any other IScanSettings type gives false, while
    /// the typed overloads accept such types.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is ScanSettings settings && this.SafeEquals(settings);
    }

    /// <summary>
    /// Goes through the interface overload so that one comparison body serves every caller.
    /// </summary>
    public bool Equals(ScanSettings other)
    {
      return Equals((IScanSettings)other);
    }

    /// <summary>
    /// The &amp;&amp; chain stops at the first difference. Two objects that differ only in members
    /// not listed, such as Id, ThreadCount, ScanUnitTimeout, TempDir, JavaScriptProjectFolder,
    /// SslCheck, the black and white address lists, UseIncrementalScan or SkipGitIgnoreFiles, are
    /// still equal.
    /// </summary>
    public bool Equals(IScanSettings other)
    {
      // Two lists match when both are null, or when they have the same count and each pair of
      // arrays is either both null or the same length with ordinally equal strings. For example,
      // [["a","b"]] against [["a","B"]] differs at j = 1.
      bool HeadersEquals(List<string[]> source, List<string[]> target)
      {
        // Because && binds tighter than ||, the Count comparison is reached only after the two
        // clauses before it have ruled out exactly one side being null, so target is non-null
        // there.
        bool isDifferent = source == null && target != null || source != null && target == null || source != null && source.Count != target.Count;
      
        if (!isDifferent && source != null)
          for (var i = 0; i < source.Count && !isDifferent; i++)
          {
            var sourceHeader = source[i];
            var targetHeader = target[i];
            // Applies the same null and length rules to the arrays at position i, and the outer
            // loop stops as soon as one pair differs.
            isDifferent = sourceHeader == null && targetHeader != null || sourceHeader != null && targetHeader == null || sourceHeader != null && sourceHeader.Length != targetHeader.Length;
          
            if (!isDifferent && sourceHeader != null)
              for (var j = 0; j < sourceHeader.Length && !isDifferent; j++)
                isDifferent = !sourceHeader[j].OrdinalEquals(targetHeader[j]);
          }

        return !isDifferent;
      }

      // A null other is unequal. Every later clause reads the other object's values through its
      // category views.
      return other != null
             && Name.OrdinalEquals(other.Name)
             && ReportMailSenderParameters.SafeEquals(other.ReportMailSenderParameters)
             && UseSecurityPolicies == other.Common.UseSecurityPolicies
             && Scope.OrdinalEquals(other.Common.Scope)
             && ProgrammingLanguage == other.Common.ProgrammingLanguage
             && ScanAppType == other.Common.ScanAppType
             && RootFolder.OrdinalIgnoreCaseEquals(other.Common.RootFolder)
             && ScanTarget.OrdinalIgnoreCaseEquals(other.Common.ScanTarget)
             && SourceSettings.SafeEquals(other.Common.SourceSettings)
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
             && DisabledTypes.SafeSequenceEqual(other.Common.DisabledTypes, StringComparer.Ordinal)
             && FileFolderExclusions.OrdinalIgnoreCaseEquals(other.Common.FileFolderExclusions)
             && UseSecurityPolicies == other.Common.UseSecurityPolicies
             && UseSastRules == other.Common.UseSastRules

             && IsUnpackUserPackages == other.Source.IsUnpackUserPackages
             && IsDownloadDependencies == other.Source.IsDownloadDependencies
             && IsUsePublicAnalysisMethod == other.Source.IsUsePublicAnalysisMethod
             && IsUseEntryAnalysisPoint == other.Source.IsUseEntryAnalysisPoint
             && CustomParameters.OrdinalEquals(other.Source.CustomParameters)
             && (IsGraphEnabled == other.Source.IsGraphEnabled)

             && JavaParameters.OrdinalEquals(other.Java.JavaParameters)
             && JavaVersion == other.Java.JavaVersion
             && UserPackagePrefixes.OrdinalEquals(other.Java.UserPackagePrefixes)

             && IsUseIssueScan == other.Binary.IsUseIssueScan
             && IsUseTaintScan == other.Binary.IsUseTaintScan
             && IsUsePatternmatchingScan == other.Binary.IsUsePatternmatchingScan

             && ConfigurationFiles.SafeSequenceEqual(other.Configuration.ConfigurationFiles, StringComparer.OrdinalIgnoreCase)
             && UsePmAnalysis == other.PmTaint.UsePmAnalysis
             && UseTaintAnalysis == other.PmTaint.UseTaintAnalysis
             && UseCustomPmRules == other.PmTaint.UseCustomPmRules
             && DisabledPatterns.SafeSequenceEqual(other.PmTaint.DisabledPatterns)
             && EnabledPatterns.SafeSequenceEqual(other.PmTaint.EnabledPatterns)
             && Level == other.BlackBox.Level
             && ScanScope == other.BlackBox.ScanScope
             && HeadersEquals(CustomHeaders, other.BlackBox.CustomHeaders)
             && Authentication.SafeEquals(other.BlackBox.Authentication)
             && other.BlackBox.ConfigurationPath.SafeEquals(ConfigurationPath)
             && ProxySettings.SafeEquals(other.BlackBox.ProxySettings)
             && BindAddress.OrdinalIgnoreCaseEquals(other.BlackBox.BindAddress)
             && ProjectType == other.DotNet.ProjectType
             && NormalizeRelativePath(SolutionFile).OrdinalIgnoreCaseEquals(NormalizeRelativePath(other.DotNet.SolutionFile))
             && NormalizeRelativePath(WebSiteFolder).OrdinalIgnoreCaseEquals(NormalizeRelativePath(other.DotNet.WebSiteFolder));
    }

    /// <summary>
    /// Used by both Equals and GetHashCode so that the solution and web-site paths are compared and
    /// hashed in the same normalized form.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private string NormalizeRelativePath(string path)
    {
      // Turns the string into a path value, trims a leading current-directory notation from it,
      // and then converts it back to a string for comparison.
      var systemPath = path.AsPath().TrimStartCurrentDirectoryNotation();
      return systemPath.ToString();
    }
  }
}
