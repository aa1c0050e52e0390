/*
 * Writes a text report of scan issues to a uniquely named .yaml file so that two scan results can
 * be compared. Each issue is copied into a private model that keeps the shared fields plus those
 * of its concrete issue class, builds a data flow list from its trace, and renders itself as an
 * indented YAML-like block. Issues are sorted by Id and then IssueType before rendering, so the
 * same set of issues yields the same text whatever the input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Common.PathUtils;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;

namespace Messages.Common;

public class ScanCompareHelper
{
    /// <summary>
    /// File name prefix; the Guid passed by the caller keeps the names of separate calls apart.
    /// </summary>
    private const string TempFilePrefix = "ai_tmp_vuln_diff";
        
    /// <summary>
    /// Returns the path of the written file; for a null or empty collection the report text is
    /// empty.
    /// </summary>
    public static SystemPath CreateVulnerabilitiesDiffFile(IReadOnlyCollection<IssueBase> issues, SystemPath outputFolderPath, Guid tempFileId)
    {
        var issuesDifferencesReport = GetDifferencesReport(GetIssuesDifferences(issues));
        var tmpFilePath = outputFolderPath.Append($"{TempFilePrefix}_{tempFileId}.yaml");
        tmpFilePath.WriteAllText(issuesDifferencesReport);
        return tmpFilePath;
    }
        
    private static IEnumerable<IssueDiffModelerenceModel> GetIssuesDifferences(IReadOnlyCollection<IssueBase> issues)
    { 
        if (issues == null || issues.Count == 0)
            return Array.Empty<IssueDiffModelerenceModel>();

        // Sorting by Id and then IssueType fixes the order of issues that share an Id, and ToArray
        // materialises the models once.
        return issues.Select(x => new IssueDiffModelerenceModel(x)).OrderBy(x => x.Id).ThenBy(x => x.IssueType).ToArray();
    }
        
    private static string GetDifferencesReport(IEnumerable<IssueDiffModelerenceModel> issue)
    {
        // Each block already ends with a line break, so joining with NewLine leaves one blank line
        // between issues.
        return string.Join(Environment.NewLine, issue.Select(x => x.ToString()));
    }

    /// <summary>
    /// Snapshot of one issue that holds only the fields the report prints.
    /// </summary>
    private class IssueDiffModelerenceModel
    {
        public IssueType IssueType { get; }
        public string Id { get; }
        string Type { get; } 
        AI.Domain.Issue.IssueLevel Level { get; }
        string PrimaryFile { get; }
        TextSegment? VulnerableExpression { get; }
        TextSegment? EntryPoint { get; }
        TextSegment[]? DataTrace { get; }
        ICollection<Dfd>? Dfd { get; set; }
        IssueExploitData? Exploit { get; }
        string? AdditionalConditions { get; }
        bool IsSecondOrder { get; }
        string? ComponentName { get; }
        string? ComponentVersion { get; }
        string? Function { get; }
        string? ExistingValue { get; }
        string? RecommendedValue { get; }
        string? RuleName { get; }
        bool IsSuspected { get; }
        bool IsSupressed { get; }

        /// <summary>
        /// Common fields are copied for every issue, then the switch fills the fields of the
        /// runtime class, where the first matching case wins. Issues of any other class keep only
        /// the common fields.
        /// </summary>
        public IssueDiffModelerenceModel(IssueBase issueBase)
        {
            Id = issueBase.Id;
            Type = issueBase.Type;
            Level = issueBase.Level;
            IssueType = issueBase.IssueType; 
            PrimaryFile = issueBase.PrimaryFile;
            IsSuspected = issueBase.IsSuspected;
            IsSupressed = issueBase.IsSuppressed;
                
            switch (issueBase)
            {
                // Only this case sets DataTrace, so only vulnerabilities can get a non-empty data
                // flow list.
                case IssueVulnerability issueVulnerability:
                    EntryPoint = issueVulnerability.EntryPoint;
                    VulnerableExpression = issueVulnerability.VulnerableExpression;
                    DataTrace = issueVulnerability.DataTrace;
                    IsSecondOrder = issueVulnerability.IsSecondOrder;
                    Exploit = issueVulnerability.Exploit;
                    AdditionalConditions = issueVulnerability.AdditionalConditions;
                    break;
                    case IssueFingerprint issueFingerprint:
                    ComponentName = issueFingerprint.ComponentName;
                    ComponentVersion = issueFingerprint.ComponentVersion;
                    VulnerableExpression = issueFingerprint.VulnerableExpression; 
                    break;
                    case IssueFingerprintSca issueFingerprintSca:
                    ComponentName = issueFingerprintSca.ComponentName;
                    ComponentVersion = issueFingerprintSca.ComponentVersion;
                    VulnerableExpression = issueFingerprintSca.VulnerableExpression; 
                    break;
                    case IssueSca issueSca:
                    ComponentName = issueSca.ComponentName;
                    ComponentVersion = issueSca.ComponentVersion;
                    VulnerableExpression = issueSca.VulnerableExpression;
                    EntryPoint = issueSca.EntryPoint;
                    break;
                    case IssueConfiguration issueConfiguration:
                    Function = issueConfiguration.Function;
                    ExistingValue = issueConfiguration.ExistingValue;
                    RecommendedValue = issueConfiguration.RecommendedValue;
                    break;
                    case IssueYaraMatch issueYaraMatch:
                    RuleName = issueYaraMatch.RuleName;
                    break;
            }
                
            // Must run after the switch, because it reads DataTrace, EntryPoint and
            // VulnerableExpression.
            SetDfd();
        }

        private void SetDfd()
        {
            // Without a trace no flow is printed, even when an entry point or expression exists.
            if(DataTrace is null || DataTrace.Length == 0)
            {
                Dfd = Array.Empty<Dfd>();
                return;
            }
                
            // Capacity covers the trace plus the entry and exit nodes.
            List<Dfd> dfds = new(DataTrace.Length + 2);
                
            // The entry is skipped when it equals the first trace segment, so it is not listed
            // twice. Example: a three-segment trace with a distinct entry and an expression gives
            // five nodes (entry, op, op, op, exit); if the entry equals the first segment, it
            // gives four.
            if(EntryPoint is not null && !EntryPoint.Equals(DataTrace.First()))
                dfds.Add(new Dfd { TypeString = "entry", Segment = EntryPoint.Value });
                
            dfds.AddRange(DataTrace.Select(x => new Dfd { TypeString = "op", Segment = x.Value }));

            if(VulnerableExpression is not null)
                dfds.Add(new Dfd { TypeString = "exit", Segment = VulnerableExpression.Value });

            Dfd = dfds;
        }

        /// <summary>
        /// The switch uses IssueType rather than the runtime class, so type-specific fields are
        /// printed only when IssueType matches: component fields appear only for Fingerprint, and
        /// entry details only for Vulnerability.
        /// </summary>
        public override string ToString()
        {
            var report = new System.Text.StringBuilder();
            // The indentation and leading dash make each issue an item in a nested YAML sequence.
            report.AppendLine($"        - id: \"{Id}\"");
            report.AppendLine($"          Type: \"{Type}\"");
            report.AppendLine($"          IssueType: \"{IssueType}\"");
            report.AppendLine($"          Level: \"{Level}\"");
            report.AppendLine($"          Primary File: \"{PrimaryFile}\"");
            report.AppendLine($"          suspected: \"{IsSuspected}\"");
            report.AppendLine($"          suppressed: \"{IsSupressed}\"");

            // The expression is printed for any issue that set it, before the type-specific
            // fields.
            if (VulnerableExpression is not null)
            {
                report.AppendLine($"          expression: \"{VulnerableExpression}\"");
            }
                
            switch (IssueType)
            {
                case IssueType.Vulnerability:
                    report.AppendLine($"          secondOrder: \"{IsSecondOrder}\"");
                    if (EntryPoint is not null)
                    {
                        report.AppendLine($"          entry: \"{EntryPoint.Value}\"");
                        report.AppendLine("          position:");
                        // Positions are written as [line; column] pairs for the entry's start and
                        // end.
                        report.AppendLine($"                - [{EntryPoint.BeginLine}; {EntryPoint.BeginColumn}] ");
                        report.AppendLine($"                - [{EntryPoint.EndLine}; {EntryPoint.EndColumn}] ");
                    }
                    if (Exploit is not null)
                    {
                        report.AppendLine($"          exploit: \"{Exploit.Text.TrimEnd()}\"");
                    }
                    // Always printed for vulnerabilities, with empty quotes when no conditions are
                    // set.
                    report.AppendLine($"          Additional Conditional: \"{AdditionalConditions}\"");
                    break;
                case IssueType.Fingerprint:
                    report.AppendLine($"          Component Name: \"{ComponentName}\"");
                    report.AppendLine($"          Component Version: \"{ComponentVersion}\"");
                    break;
                case IssueType.Configuration:
                    report.AppendLine($"          Function: \"{Function}\"");
                    report.AppendLine($"          Existing Value: \"{ExistingValue}\"");
                    report.AppendLine($"          Recommended Value: \"{RecommendedValue}\"");
                    break;
                case IssueType.YaraMatch:
                    report.AppendLine($"          Rule Name: \"{RuleName}\"");
                    break;
            }
                
            // Dfd is never null after construction, so this check only skips an empty list.
            if (Dfd?.Count > 0)
            {
                report.AppendLine("          dfd:");
                foreach (var d in Dfd)
                    report.AppendLine($"                - {d.TypeString}: \"{d.Segment}\"");
            }

            return report.ToString();
        }
    }
    /// <summary>
    /// One data flow node: TypeString is entry, op or exit, and Segment holds the text of the
    /// matching segment.
    /// </summary>
    private class Dfd
    {
        public required string TypeString { get; init; }
        public required string Segment { get; init; }
    }
}
