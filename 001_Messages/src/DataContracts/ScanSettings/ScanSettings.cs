/*
 * Holds one scan configuration: an Id, a Name, a CommonSettings block and an optional settings
 * object for each analyzer. Clone makes a deep copy by a MessagePack round trip, and UpdateFrom
 * copies another instance's values onto this one through Newtonsoft JSON while keeping this
 * instance's Id. Equals and GetHashCode both leave Id out and go through every sub-settings
 * object. Path-like values are normalized by NormalizeRelativePath and compared ignoring case in
 * both methods. The private contract resolver makes Newtonsoft skip the Id during UpdateFrom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AI.Common;
using AI.Common.PathUtils;
using AI.Domain.ScanSettings.BlackBox;
using MessagePack;
using Messages.AI2;
using Messages.DataContracts.ScanSettings.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Utilities.Common.Extensions;
using Utilities.Serialization;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.ScanSettings
{
    /// <summary>
    /// The string keys given by [Key] are the MessagePack field names. Clone's round trip carries
    /// only properties that have such a key.
    /// </summary>
    [MessagePackObject]
    public class ScanSettings : IEquatable<ScanSettings>
    {
        /// <summary>
        /// MessagePack and Json.NET both build instances through this constructor, so every
        /// deserialized Id passes through the empty-Guid check below.
        /// </summary>
        [SerializationConstructor]
        [JsonConstructor]
        public ScanSettings(Guid id)
        {
            // An empty Guid is never kept. new ScanSettings(Guid.Empty), or a payload whose id is
            // all zeros, gets a freshly generated Id instead.
            Id = id == Guid.Empty ? Guid.NewGuid() : id;
        }

        /// <summary>
        /// Chains to the Guid constructor with a new Guid, so a parameterless instance always
        /// starts with a non-empty Id.
        /// </summary>
        public ScanSettings()
            : this(Guid.NewGuid())
        {
        }

        /// <summary>
        /// The private setter means only the constructor and Clone assign Id. Id plays no part in
        /// Equals or GetHashCode, and UpdateFrom does not copy it.
        /// </summary>
        [Key("id")]
        public Guid Id { get; private set; }

        /// <summary>
        /// Equals compares Name by ordinal rules, and GetHashCode adds it with AddText using its
        /// default comparer.
        /// </summary>
        [Key("name")]
        public string Name { get; set; }

        #region Concrete scanners settings
        /// <summary>
        /// Any sub-settings property may be null. GetHashCode reads each one with ?. and falls back
        /// to 0 for enum members. Equals treats two nulls as a match and a single null as a
        /// mismatch.
        /// </summary>
        [Key("commonSettings")]
        public CommonSettings CommonSettings { get; set; }

        /// <summary>
        /// Besides its scalar members, this block brings CustomHeaders into equality and hashing.
        /// Those are handled by HeadersEquals and AddHeadersHashCode rather than inline.
        /// </summary>
        [Key("blackBoxSettings")]
        public BlackBoxSettings BlackBoxSettings { get; set; }

        /// <summary>
        /// SolutionFile and WebSiteFolder are passed through NormalizeRelativePath in both Equals
        /// and GetHashCode. JsaDotNetSettings gets the same treatment.
        /// </summary>
        [Key("dotNetSettings")]
        public DotNetSettings DotNetSettings { get; set; }

        [Key("goSettings")]
        public GoSettings GoSettings { get; set; }

        [Key("javaScriptSettings")]
        public JavaScriptSettings JavaScriptSettings { get; set; }

        [Key("javaSettings")]
        public JavaSettings JavaSettings { get; set; }

        [Key("jsaDotNetSettings")]
        public JsaDotNetSettings JsaDotNetSettings { get; set; }

        [Key("phpSettings")]
        public PhpSettings PhpSettings { get; set; }

        [Key("pmTaintSettings")]
        public PmTaintSettings PmTaintSettings { get; set; }

        [Key("pythonSettings")]
        public PythonSettings PythonSettings { get; set; }

        [Key("rubySettings")]
        public RubySettings RubySettings { get; set; }
        #endregion Concrete scanners settings

        /// <summary>
        /// PygrepSettings and ScaSettings sit outside the region above, but Equals and GetHashCode
        /// still cover them like the other sub-settings.
        /// </summary>
        [Key("pygrepSettings")]
        public PygrepSettings PygrepSettings { get; set; }

        [Key("scaSettings")]
        public ScaSettings ScaSettings { get; set; }

        /// <summary>
        /// Creates deep clone
        /// </summary>
        /// <remarks>
        /// Returns scanner settings with new Guid by default due to primary usage is project clones creation.
        /// Specify false for asCopy parameter for creating full copy.
        /// </remarks>
        /// <param name="asCopy">Specifies whether to clone or copy as is settings</param>
        /// <returns>deep clone of ScanSettings</returns>
        public ScanSettings Clone(bool asCopy = false)
        {
            // Standard options are used for both calls, so the bytes written here are read back
            // with the same resolver.
            var options = MessagePackSerializerOptions.Standard;
            // Serializing and then deserializing gives a new object graph with no references
            // shared with this instance. Deserialization goes through the
            // [SerializationConstructor], so the copied Id comes in there first.
            var clone = MessagePackSerializer.Deserialize<ScanSettings>(MessagePackSerializer.Serialize(this, options), options);
            // With the default asCopy = false, the clone gets a new Id. Because Equals ignores Id,
            // the clone still equals the source. With asCopy = true the serialized Id is kept as
            // it is.
            if (!asCopy)
                clone.Id = Guid.NewGuid(); //just to show that new object is copied

            return clone;
        }

        /// <summary>
        /// Overwrites this instance's properties with the values from settings, except Id, which
        /// stays unchanged. Mutating the returned graph does not affect settings, because the
        /// values arrive through a JSON string rather than by reference.
        /// </summary>
        public void UpdateFrom(ScanSettings settings)
        {
            // This uses Newtonsoft's default JSON names, because the [Key] attributes only name
            // MessagePack fields.
            string jsonSettings = JsonConvert.SerializeObject(settings);
            // ObjectCreationHandling.Replace makes the populate step assign new nested objects and
            // lists instead of merging into the existing ones. Without it, a list such as
            // SkipFileFormats would keep its old items with the new ones appended. The resolver
            // marks Id as ignored, so it is neither written nor read here.
            JsonConvert.PopulateObject(jsonSettings, this, new JsonSerializerSettings
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                ContractResolver = IgnorePopulatePropertiesContractResolver.Instance
            });
        }

        /// <summary>
        /// Builds the hash from the same kinds of members that Equals compares, with matching
        /// comparers, so equal instances hash alike. For example, RootFolder values "C:\Src" and
        /// "c:\src" are equal in Equals and get the same OrdinalIgnoreCase hash. Id is left out.
        /// </summary>
        public override int GetHashCode()
        {
            // HashCode is used as an immutable builder: each Add, AddText or AddEnumerable returns
            // a new value that the chain carries forward. Enum members are cast to int?, so a
            // missing sub-settings object contributes 0.
            var hash = new HashCode(-1687810030)
                .AddText(Name)
                .Add(CommonSettings?.ReportMailSenderParameters)
                .AddText(CommonSettings?.Scope)
                .Add((int?)CommonSettings?.ProgrammingLanguages ?? 0)
                .Add((int?)CommonSettings?.ScanAppType ?? 0)
                .AddText(CommonSettings?.RootFolder, StringComparer.OrdinalIgnoreCase)
                .AddText(CommonSettings?.ScanTarget, StringComparer.OrdinalIgnoreCase)
                .AddText(CommonSettings?.ActualScanTarget, StringComparer.OrdinalIgnoreCase)
                .AddText(CommonSettings?.Site)
                .Add(CommonSettings?.UseIssueTrackerIntegration)
                .Add(CommonSettings?.UseSecurityPolicies)
                .Add(CommonSettings?.UseSastRules)
                .Add(CommonSettings?.FileFolderExclusions)
                .Add(CommonSettings?.SourceControlSettings)
                .Add(CommonSettings?.SourceSettings)
                .Add(CommonSettings?.PreprocessingTimeout)
                .Add(CommonSettings?.SendEmailWithReportsAfterScan)
                .Add(CommonSettings?.RunAutocheckAfterScan)
                .Add(CommonSettings?.CompressReport)
                .AddEnumerable(CommonSettings?.SkipFileFormats, StringComparer.OrdinalIgnoreCase)
                .AddEnumerable(CommonSettings?.SkipFilesFolders, StringComparer.OrdinalIgnoreCase)
                .AddEnumerable(CommonSettings?.DisabledPatterns, StringComparer.Ordinal)
                .AddEnumerable(CommonSettings?.EnabledPatterns, StringComparer.Ordinal)
                .AddEnumerable(CommonSettings?.DisabledTypes, StringComparer.Ordinal)
                .Add(CommonSettings?.HideSuspectedVulnerabilities)
                .Add((int?)BlackBoxSettings?.Level ?? 0)
                .Add((int?)BlackBoxSettings?.ScanScope ?? 0)
                .Add(BlackBoxSettings?.Authentication)
                .AddText(BlackBoxSettings?.ConfigurationPath, StringComparer.OrdinalIgnoreCase)
                .Add(BlackBoxSettings?.ProxySettings)
                .Add((int?)DotNetSettings?.ProjectType ?? 0)
                .AddText(NormalizeRelativePath(DotNetSettings?.SolutionFile), StringComparer.OrdinalIgnoreCase)
                .AddText(NormalizeRelativePath(DotNetSettings?.WebSiteFolder), StringComparer.OrdinalIgnoreCase)
                .AddText(DotNetSettings?.CustomParameters)
                .Add(DotNetSettings?.DownloadDependencies)
                .Add(DotNetSettings?.UsePublicAnalysisMethod)
                .Add(DotNetSettings?.UseEntryPointAnalysisMethod)
                .Add((int?)JsaDotNetSettings?.ProjectType ?? 0)
                .AddText(NormalizeRelativePath(JsaDotNetSettings?.SolutionFile), StringComparer.OrdinalIgnoreCase)
                .AddText(NormalizeRelativePath(JsaDotNetSettings?.WebSiteFolder), StringComparer.OrdinalIgnoreCase)
                .AddText(JsaDotNetSettings?.CustomParameters)
                .Add(JsaDotNetSettings?.DownloadDependencies)
                .Add(JsaDotNetSettings?.UsePublicAnalysisMethod)
                .Add(JsaDotNetSettings?.UseEntryPointAnalysisMethod)
                .AddText(GoSettings?.CustomParameters)
                .Add(GoSettings?.UsePublicAnalysisMethod)
                .Add(GoSettings?.UseEntryPointAnalysisMethod)
                .AddText(JavaScriptSettings?.CustomParameters)
                .Add(JavaScriptSettings?.DownloadDependencies)
                .Add(JavaScriptSettings?.UsePublicAnalysisMethod)
                .Add(JavaScriptSettings?.UseEntryPointAnalysisMethod)
                .AddText(JavaSettings?.JavaParameters)
                .Add((int?)JavaSettings?.JavaVersion ?? 0)
                .AddText(JavaSettings?.UserPackagePrefixes)
                .AddText(JavaSettings?.CustomParameters)
                .Add(JavaSettings?.DownloadDependencies)
                .AddText(JavaSettings?.DependenciesPath)
                .Add(JavaSettings?.UnpackUserPackages)
                .Add(JavaSettings?.UsePublicAnalysisMethod)
                .Add(JavaSettings?.UseEntryPointAnalysisMethod)
                .AddText(PhpSettings?.CustomParameters)
                .Add(PhpSettings?.DownloadDependencies)
                .Add(PhpSettings?.UsePublicAnalysisMethod)
                .Add(PhpSettings?.UseEntryPointAnalysisMethod)
                .Add(PmTaintSettings?.UsePmAnalysis)
                .Add(PmTaintSettings?.UseTaintAnalysis)
                .Add(PmTaintSettings?.UseCustomPmRules)
                .AddText(PmTaintSettings?.CustomParameters)
                .Add(PmTaintSettings?.UsePublicAnalysisMethod)
                .Add(PmTaintSettings?.UseEntryPointAnalysisMethod)
                .AddText(PythonSettings?.CustomParameters)
                .Add(PythonSettings?.DownloadDependencies)
                .AddText(PythonSettings?.DependenciesPath)
                .Add(PythonSettings?.UsePublicAnalysisMethod)
                .Add(PythonSettings?.UseEntryPointAnalysisMethod)
                .AddText(PygrepSettings?.CustomParameters)
                .AddText(PygrepSettings?.RulesDirPath)
                .AddText(RubySettings?.CustomParameters)
                .Add(RubySettings?.UsePublicAnalysisMethod)
                .Add(RubySettings?.UseEntryPointAnalysisMethod)
                .AddText(ScaSettings?.CustomParameters)
                .Add(ScaSettings?.BuildDependenciesGraph);

            // Custom headers are folded in last through AddHeadersHashCode, and the accumulated
            // HashCode is then cast to the int that GetHashCode returns.
            return (int)AddHeadersHashCode(hash, BlackBoxSettings?.CustomHeaders);
        }

        /// <summary>
        /// A null obj, or one that is not a ScanSettings, fails the as cast and the method returns
        /// false without comparing anything.
        /// </summary>
        public override bool Equals(object obj)
        {
            var settings = obj as ScanSettings;
            return settings != null && this.SafeEquals(settings);
        }

        /// <summary>
        /// Each sub-settings group is wrapped in parentheses as "both null || both present
        /// &amp;&amp; members equal". This keeps member access inside the group from running when
        /// either side is null. Paths go through NormalizeRelativePath on both sides, and custom
        /// headers use the local HeadersEquals.
        /// </summary>
        public bool Equals(ScanSettings other)
        {
            // Id is not compared. A sub-settings object that is null on both sides counts as
            // equal, and one that is null on only one side counts as different. The
            // comparison follows the && chain and stops at the first difference.
            return other != null
                && Name.OrdinalEquals(other.Name, true)
                && (CommonSettings is null && other.CommonSettings is null || CommonSettings != null && other.CommonSettings != null
                && CommonSettings.ReportMailSenderParameters.SafeEquals(other.CommonSettings.ReportMailSenderParameters)
                && CommonSettings.UseSecurityPolicies == other.CommonSettings.UseSecurityPolicies
                && CommonSettings.Scope.OrdinalEquals(other.CommonSettings.Scope, true)
                && CommonSettings.ProgrammingLanguages == other.CommonSettings.ProgrammingLanguages
                && CommonSettings.ScanAppType == other.CommonSettings.ScanAppType
                && CommonSettings.RootFolder.OrdinalIgnoreCaseEquals(other.CommonSettings.RootFolder, true)
                && CommonSettings.SourceSettings.SafeEquals(other.CommonSettings.SourceSettings)
                && CommonSettings.ActualScanTarget.OrdinalIgnoreCaseEquals(other.CommonSettings.ActualScanTarget, true)
                && CommonSettings.Site.OrdinalIgnoreCaseEquals(other.CommonSettings.Site, true)
                && CommonSettings.SkipFileFormats.SafeSequenceEqual(other.CommonSettings.SkipFileFormats, StringComparer.OrdinalIgnoreCase, false)
                && CommonSettings.SkipFilesFolders.SafeSequenceEqual(other.CommonSettings.SkipFilesFolders, StringComparer.OrdinalIgnoreCase, true)
                && CommonSettings.HideSuspectedVulnerabilities == other.CommonSettings.HideSuspectedVulnerabilities
                && CommonSettings.SourceControlSettings.SafeEquals(other.CommonSettings.SourceControlSettings)
                && CommonSettings.PreprocessingTimeout == other.CommonSettings.PreprocessingTimeout
                && CommonSettings.SendEmailWithReportsAfterScan == other.CommonSettings.SendEmailWithReportsAfterScan
                && CommonSettings.RunAutocheckAfterScan == other.CommonSettings.RunAutocheckAfterScan
                && CommonSettings.CompressReport == other.CommonSettings.CompressReport
                && CommonSettings.UseIssueTrackerIntegration == other.CommonSettings.UseIssueTrackerIntegration
                && CommonSettings.DisabledTypes.SafeSequenceEqual(other.CommonSettings.DisabledTypes, StringComparer.Ordinal, false)
                && CommonSettings.FileFolderExclusions.OrdinalIgnoreCaseEquals(other.CommonSettings.FileFolderExclusions, true)
                && CommonSettings.UseSecurityPolicies == other.CommonSettings.UseSecurityPolicies
                && CommonSettings.ScanTarget.OrdinalIgnoreCaseEquals(other.CommonSettings.ScanTarget, true)
                && CommonSettings.DisabledPatterns.SafeSequenceEqual(other.CommonSettings.DisabledPatterns, StringComparer.Ordinal, false)
                && CommonSettings.EnabledPatterns.SafeSequenceEqual(other.CommonSettings.EnabledPatterns, StringComparer.Ordinal, false)
                && CommonSettings.UseSastRules == other.CommonSettings.UseSastRules)
                && (BlackBoxSettings is null && other.BlackBoxSettings is null || BlackBoxSettings != null && other.BlackBoxSettings != null
                && BlackBoxSettings.Level == other.BlackBoxSettings.Level
                && BlackBoxSettings.ScanScope == other.BlackBoxSettings.ScanScope
                && HeadersEquals(BlackBoxSettings.CustomHeaders, other.BlackBoxSettings.CustomHeaders)
                && BlackBoxSettings.Authentication.SafeEquals(other.BlackBoxSettings.Authentication)
                && other.BlackBoxSettings.ConfigurationPath.SafeEquals(BlackBoxSettings.ConfigurationPath)
                && BlackBoxSettings.ProxySettings.SafeEquals(other.BlackBoxSettings.ProxySettings)
                && BlackBoxSettings.BindAddress.OrdinalIgnoreCaseEquals(other.BlackBoxSettings.BindAddress, true))
                && (DotNetSettings is null && other.DotNetSettings is null || DotNetSettings != null && other.DotNetSettings != null
                && DotNetSettings.ProjectType == other.DotNetSettings.ProjectType
                && NormalizeRelativePath(DotNetSettings.SolutionFile).OrdinalIgnoreCaseEquals(NormalizeRelativePath(other.DotNetSettings.SolutionFile), true)
                && NormalizeRelativePath(DotNetSettings.WebSiteFolder).OrdinalIgnoreCaseEquals(NormalizeRelativePath(other.DotNetSettings.WebSiteFolder), true)
                && DotNetSettings.DownloadDependencies == other.DotNetSettings.DownloadDependencies
                && DotNetSettings.UsePublicAnalysisMethod == other.DotNetSettings.UsePublicAnalysisMethod
                && DotNetSettings.UseEntryPointAnalysisMethod == other.DotNetSettings.UseEntryPointAnalysisMethod
                && DotNetSettings.CustomParameters.OrdinalEquals(other.DotNetSettings.CustomParameters, true))
                && (JsaDotNetSettings is null && other.JsaDotNetSettings is null || JsaDotNetSettings != null && other.JsaDotNetSettings != null
                && JsaDotNetSettings.ProjectType == other.JsaDotNetSettings.ProjectType
                && NormalizeRelativePath(JsaDotNetSettings.SolutionFile).OrdinalIgnoreCaseEquals(NormalizeRelativePath(other.JsaDotNetSettings.SolutionFile), true)
                && NormalizeRelativePath(JsaDotNetSettings.WebSiteFolder).OrdinalIgnoreCaseEquals(NormalizeRelativePath(other.JsaDotNetSettings.WebSiteFolder), true)
                && JsaDotNetSettings.DownloadDependencies == other.JsaDotNetSettings.DownloadDependencies
                && JsaDotNetSettings.UsePublicAnalysisMethod == other.JsaDotNetSettings.UsePublicAnalysisMethod
                && JsaDotNetSettings.UseEntryPointAnalysisMethod == other.JsaDotNetSettings.UseEntryPointAnalysisMethod
                && JsaDotNetSettings.CustomParameters.OrdinalEquals(other.JsaDotNetSettings.CustomParameters, true))
                && (GoSettings is null && other.GoSettings is null || GoSettings != null && other.GoSettings != null
                && GoSettings.UsePublicAnalysisMethod == other.GoSettings.UsePublicAnalysisMethod
                && GoSettings.UseEntryPointAnalysisMethod == other.GoSettings.UseEntryPointAnalysisMethod
                && GoSettings.CustomParameters.OrdinalEquals(other.GoSettings.CustomParameters, true))
                && (JavaScriptSettings is null && other.JavaScriptSettings is null || JavaScriptSettings != null && other.JavaScriptSettings != null
                && JavaScriptSettings.DownloadDependencies == other.JavaScriptSettings.DownloadDependencies
                && JavaScriptSettings.UsePublicAnalysisMethod == other.JavaScriptSettings.UsePublicAnalysisMethod
                && JavaScriptSettings.UseEntryPointAnalysisMethod == other.JavaScriptSettings.UseEntryPointAnalysisMethod
                && JavaScriptSettings.CustomParameters.OrdinalEquals(other.JavaScriptSettings.CustomParameters, true))
                && (JavaSettings is null && other.JavaSettings is null || JavaSettings != null && other.JavaSettings != null
                && JavaSettings.JavaParameters.OrdinalEquals(other.JavaSettings.JavaParameters, true)
                && JavaSettings.JavaVersion == other.JavaSettings.JavaVersion
                && JavaSettings.UserPackagePrefixes.OrdinalEquals(other.JavaSettings.UserPackagePrefixes, true)
                && JavaSettings.UnpackUserPackages == other.JavaSettings.UnpackUserPackages
                && JavaSettings.DownloadDependencies == other.JavaSettings.DownloadDependencies
                && JavaSettings.DependenciesPath.OrdinalEquals(other.JavaSettings.DependenciesPath, true)
                && JavaSettings.UsePublicAnalysisMethod == other.JavaSettings.UsePublicAnalysisMethod
                && JavaSettings.UseEntryPointAnalysisMethod == other.JavaSettings.UseEntryPointAnalysisMethod
                && JavaSettings.CustomParameters.OrdinalEquals(other.JavaSettings.CustomParameters, true))
                && (PhpSettings is null && other.PhpSettings is null || PhpSettings != null && other.PhpSettings != null
                && PhpSettings.DownloadDependencies == other.PhpSettings.DownloadDependencies
                && PhpSettings.UsePublicAnalysisMethod == other.PhpSettings.UsePublicAnalysisMethod
                && PhpSettings.UseEntryPointAnalysisMethod == other.PhpSettings.UseEntryPointAnalysisMethod
                && PhpSettings.CustomParameters.OrdinalEquals(other.PhpSettings.CustomParameters, true))
                && (PmTaintSettings is null && other.PmTaintSettings is null || PmTaintSettings != null && other.PmTaintSettings != null
                && PmTaintSettings.UsePmAnalysis == other.PmTaintSettings.UsePmAnalysis
                && PmTaintSettings.UseTaintAnalysis == other.PmTaintSettings.UseTaintAnalysis
                && PmTaintSettings.UseCustomPmRules == other.PmTaintSettings.UseCustomPmRules
                && PmTaintSettings.UsePublicAnalysisMethod == other.PmTaintSettings.UsePublicAnalysisMethod
                && PmTaintSettings.UseEntryPointAnalysisMethod == other.PmTaintSettings.UseEntryPointAnalysisMethod
                && PmTaintSettings.CustomParameters.OrdinalEquals(other.PmTaintSettings.CustomParameters, true))
                && (PythonSettings is null && other.PythonSettings is null || PythonSettings != null && other.PythonSettings != null
                && PythonSettings.DownloadDependencies == other.PythonSettings.DownloadDependencies
                && PythonSettings.DependenciesPath.OrdinalEquals(other.PythonSettings.DependenciesPath, true)
                && PythonSettings.UsePublicAnalysisMethod == other.PythonSettings.UsePublicAnalysisMethod
                && PythonSettings.UseEntryPointAnalysisMethod == other.PythonSettings.UseEntryPointAnalysisMethod
                && PythonSettings.CustomParameters.OrdinalEquals(other.PythonSettings.CustomParameters, true))
                && (PygrepSettings is null && other.PygrepSettings is null || PygrepSettings != null && other.PygrepSettings != null
                && PygrepSettings.CustomParameters.OrdinalEquals(other.PygrepSettings.CustomParameters, true)
                && PygrepSettings.RulesDirPath.OrdinalEquals(other.PygrepSettings.RulesDirPath, true))
                && (RubySettings is null && other.RubySettings is null || RubySettings != null && other.RubySettings != null
                && RubySettings.UsePublicAnalysisMethod == other.RubySettings.UsePublicAnalysisMethod
                && RubySettings.UseEntryPointAnalysisMethod == other.RubySettings.UseEntryPointAnalysisMethod
                && RubySettings.CustomParameters.OrdinalEquals(other.RubySettings.CustomParameters, true))
                && (ScaSettings is null && other.ScaSettings is null || ScaSettings != null && other.ScaSettings != null
                && ScaSettings.CustomParameters.OrdinalEquals(other.ScaSettings.CustomParameters, true)
                && ScaSettings.BuildDependenciesGraph == other.ScaSettings.BuildDependenciesGraph);

            // Compares two header lists element by element and entry by entry, with ordinal string
            // checks. Inside, result means "a difference was found", and the method returns its
            // negation. A null list against an empty list counts as different. Two null lists
            // count as equal.
            bool HeadersEquals(List<string[]> source, List<string[]> target)
            {
                // This one expression covers the cases where exactly one list is null or the
                // counts differ. For example, a source with 2 headers and a target with 3 makes
                // result true, so the loops are skipped and false is returned.
                bool result = source is null && target != null || source != null && target is null || source?.Count != target?.Count;

                if (!result && source != null)
                {
                    // The !result condition ends the scan at the first header that differs.
                    for (int i = 0; i < source.Count && !result; i++)
                    {
                        string[] thisHeader = source[i];
                        // Indexing target here cannot go out of range, because the earlier check
                        // already made the counts equal and target non-null.
                        string[] otherHeader = target[i];
                        // Applies the same null and length test to a single header array. For
                        // example, ["X-A","1"] against ["X-A"] differ in length, so result becomes
                        // true.
                        result = thisHeader is null && otherHeader != null || thisHeader != null && otherHeader is null || thisHeader?.Length != otherHeader?.Length;

                        if (!result && thisHeader != null)
                        {
                            // Compares the entries in order, so the same values in a different
                            // order count as a mismatch.
                            for (int j = 0; j < thisHeader.Length && !result; j++)
                                result = !thisHeader[j].OrdinalEquals(otherHeader[j], true);
                        }
                    }
                }

                // Negated because result tracks a mismatch, while the caller needs "equal".
                return !result;
            }
        }

        /// <summary>
        /// Normalizes a path string before it is compared or hashed, so that spellings
        /// TrimStartCurrentDirectoryNotation treats as the same match. Equals and GetHashCode must
        /// both call it, or equal instances could hash differently.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private string NormalizeRelativePath(string path)
        {
            // The string is wrapped in the SystemPath type, so the trimming can run on a path
            // value rather than on raw text.
            SystemPath dotNetSolutionFilePath = SystemPathTools.AsPath(path);
            dotNetSolutionFilePath = dotNetSolutionFilePath.TrimStartCurrentDirectoryNotation();
            // The normalized path is turned back into a string, because callers compare and hash
            // strings.
            return dotNetSolutionFilePath.ToString();
        }

        /// <summary>
        /// Mixes each header array into the running hash in list order, with each array's strings
        /// added under ordinal comparison. When the list is null, the hash is returned unchanged.
        /// </summary>
        private HashCode AddHeadersHashCode(HashCode targetHashCode, List<string[]> headers)
        {
            // A null header list adds nothing, so the hash then depends only on the members added
            // in GetHashCode.
            if (headers != null)
            {
                for (int i = 0; i < headers.Count; i++) //Header can be null
                    targetHashCode = targetHashCode.AddEnumerable(BlackBoxSettings.CustomHeaders[i], StringComparer.Ordinal);
            }

            // HashCode is chained by value, so the updated builder must be returned for the caller
            // to cast it.
            return targetHashCode;
        }

        /// <summary>
        /// A Json.NET resolver for UpdateFrom that hides selected ScanSettings properties from
        /// serialization and population.
        /// </summary>
        private sealed class IgnorePopulatePropertiesContractResolver : DefaultContractResolver
        {
            /// <summary>
            /// Entries are CLR member names, matched against JsonProperty.UnderlyingName, so a
            /// rename in JSON naming would not break the match. nameof keeps the entry in step if
            /// Id is renamed.
            /// </summary>
            private static readonly HashSet<string> _ignorePopulateProperties = new HashSet<string>
            {
                nameof(ScanSettings.Id)
            };

            /// <summary>
            /// Lazy creates one shared resolver instance on first use, with thread-safe
            /// initialization by default. Json.NET caches contracts per resolver instance, so this
            /// single instance reuses them across UpdateFrom calls.
            /// </summary>
            private static readonly Lazy<IContractResolver> _instance = new Lazy<IContractResolver>(() =>
            {
                return new IgnorePopulatePropertiesContractResolver();
            });

            /// <summary>
            /// The private constructor means Instance is the only way to obtain this resolver.
            /// </summary>
            private IgnorePopulatePropertiesContractResolver()
            {
                
            }

            public static IContractResolver Instance
            {
                get
                {
                    return _instance.Value;
                }
            }

            /// <summary>
            /// Json.NET calls this when it builds the contract for each type it handles. Because of
            /// the type check below, nested types that happen to have a property named Id keep it.
            /// </summary>
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                // The base class first builds the usual property list, and only the matching
                // entries are then changed.
                var props = base.CreateProperties(type, memberSerialization);

                if (type == typeof(ScanSettings))
                {
                    // An ignored property is left out of the JSON that SerializeObject writes and
                    // is skipped by PopulateObject, so the target keeps its own Id.
                    foreach (var prop in props.Where(x => _ignorePopulateProperties.Contains(x.UnderlyingName)))
                        prop.Ignored = true;
                }

                return props;
            }
        }
    }
}
