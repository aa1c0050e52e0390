/*
 * Writes a text report describing a set of scan issues, one YAML-style list item per issue, to a
 * file named from a given id in a given folder. CreateVulnerabilitiesDiffFile wraps each issue in
 * a private model that copies the fields its runtime type supplies. It then sorts the models,
 * joins their rendered text and writes it out. Sorting by Id and then IssueType makes the output
 * independent of input order, so the same issues in any order give the same text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AI.Common.PathUtils;
using AI.Domain.Issue;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;

namespace Messages.Common
{
    public class ScanCompareHelper
    {
        private const string TempFilePrefix = "ai_tmp_vuln_diff";
        /// <summary>
        /// The file name is "ai_tmp_vuln_diff_" followed by the id and ".yaml". A null or empty
        /// collection still produces a file, whose content is an empty string.
        /// </summary>
        public static SystemPath CreateVulnerabilitiesDiffFile(IReadOnlyCollection<IssueBase> issues, SystemPath outputFolderPath, Guid tempFileId)
        {
            string report = GetDifferencesReport(GetIssuesDifferences(issues));
            var filePath = outputFolderPath.Append($"{TempFilePrefix}_{tempFileId}.yaml");
            filePath.WriteAllText(report);
            return filePath;
        }

        /// <summary>
        /// Null and empty input both map to an empty sequence. Otherwise models are ordered by Id
        /// with the default string comparer, ties broken by the IssueType enum value, and ToArray
        /// materializes the sorted result once.
        /// </summary>
        private static IEnumerable<IssueDiffModelerenceModel> GetIssuesDifferences(IReadOnlyCollection<IssueBase> issues)
        {
            if (issues == null || issues.Count == 0)
            {
                return Array.Empty<IssueDiffModelerenceModel>();
            }

            return issues.Select(x => new IssueDiffModelerenceModel(x))
                .OrderBy(x=>x.Id).ThenBy(x=> x.IssueType)
                .ToArray();
        }

        /// <summary>
        /// Each rendered block already ends with a line break from AppendLine, so joining with
        /// NewLine leaves one blank line between consecutive issues.
        /// </summary>
        private static string GetDifferencesReport(IEnumerable<IssueDiffModelerenceModel> issue)
        {
            return string.Join(Environment.NewLine, issue.Select(x => x.ToString()));
        }

        /// <summary>
        /// Snapshot of one issue holding only what the report prints; type-specific fields stay
        /// null or false when the issue's runtime type does not supply them.
        /// </summary>
        private class IssueDiffModelerenceModel
        {
            public string Id { get; }
            private string Type { get; }
            public IssueType IssueType { get; }
            private IssueLevel Level { get; }
            private string PrimaryFile { get; }
            private TextSegment VulnerableExpression { get; }

            private TextSegment EntryPoint { get; }

            private TextSegment[] DataTrace { get; }
            /// <summary>
            /// Data flow steps derived in SetDfd; never null once the constructor finishes.
            /// </summary>
            private ICollection<Dfd> Dfd { get; set; }

            private IssueExploitData Exploit { get; }
            private string AdditionalConditions { get; }
            private bool IsSecondOrder { get; }
            private string ComponentName { get; }
            private string ComponentVersion { get; }
            private string Function { get; }
            private string ExistingValue { get; }
            private string RecommendedValue { get; }
            private string RuleName { get; }
            private bool IsSuspected { get; }
            private bool IsSupressed { get; }


            /// <summary>
            /// Common fields are copied first, then the first matching case of the type switch
            /// fills the type-specific ones; an issue of any other type keeps only the common
            /// fields.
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
                    case IssueVulnerability vuln:
                        EntryPoint = vuln.EntryPoint;
                        VulnerableExpression = vuln.VulnerableExpression;
                        DataTrace = vuln.DataTrace;
                        IsSecondOrder = vuln.IsSecondOrder;
                        Exploit = vuln.Exploit;
                        AdditionalConditions = vuln.AdditionalConditions;

                        break;

                    case IssueFingerprint fingerprint:
                        ComponentName = fingerprint.ComponentName;
                        ComponentVersion = fingerprint.ComponentVersion;
                        VulnerableExpression = fingerprint.VulnerableExpression;

                        break;

                    case IssueFingerprintSca scaFingerprint:
                        ComponentName = scaFingerprint.ComponentName;
                        ComponentVersion = scaFingerprint.ComponentVersion;
                        VulnerableExpression = scaFingerprint.VulnerableExpression;

                        break;

                    case IssueSca sca:
                        ComponentName = sca.ComponentName;
                        ComponentVersion = sca.ComponentVersion;
                        VulnerableExpression = sca.VulnerableExpression;
                        EntryPoint = sca.EntryPoint;

                        break;
                    case IssueConfiguration config:
                        Function = config.Function;
                        ExistingValue = config.ExistingValue;
                        RecommendedValue = config.RecommendedValue;
                        break;
                    case IssueYaraMatch yarMatch:
                        RuleName = yarMatch.RuleName;
                        break;
                }

                // Must run after the switch, because it reads DataTrace, EntryPoint and
                // VulnerableExpression. Only the vulnerability case sets DataTrace, so other issue
                // types end up with an empty flow.
                SetDfd();
            }

            /// <summary>
            /// Builds the flow as an optional entry, one op per trace segment, then an optional
            /// exit. With trace [a, b], a different entry point e and expression v, the result is
            /// entry e, op a, op b, exit v. When EntryPoint.Equals reports a match with a, it is
            /// not repeated and the list starts at op a.
            /// </summary>
            private void SetDfd()
            {
                if (DataTrace == null || DataTrace.Length == 0)
                {
                    Dfd = Array.Empty<Dfd>();
                    return;
                }

                // Capacity leaves room for the whole trace plus one entry and one exit step.
                List<Dfd> dfds = new List<Dfd>(DataTrace.Length + 2);
                if (EntryPoint != null && !EntryPoint.Equals(DataTrace.First()))
                {
                    dfds.Add(new Dfd { TypeString = "entry", Segment = EntryPoint.Value });
                }

                dfds.AddRange(DataTrace.Select(x => new Dfd() { TypeString = "op", Segment = x.Value }));
                if (VulnerableExpression != null)
                {
                    dfds.Add(new Dfd() { TypeString = "exit", Segment = VulnerableExpression.Value });
                }

                Dfd = dfds;
            }


            /// <summary>
            /// Renders one list item with fixed indentation: the id line opens the item at eight
            /// spaces, fields follow at ten, and nested positions and dfd steps sit at sixteen.
            /// Values are interpolated inside double quotes, so a null string prints as nothing
            /// between them.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.AppendLine($"        - id: \"{Id}\"");
                sb.AppendLine($"          Type: \"{Type}\"");
                sb.AppendLine($"          IssueType: \"{IssueType}\"");
                sb.AppendLine($"          Level: \"{Level}\"");
                sb.AppendLine($"          Primary File: \"{PrimaryFile}\"");
                sb.AppendLine($"          suspected: \"{IsSuspected}\"");
                sb.AppendLine($"          suppressed: \"{IsSupressed}\"");

                if (VulnerableExpression != null)
                {
                    sb.AppendLine($"          expression: \"{VulnerableExpression}\"");
                }

                // Extra fields depend on the IssueType value, not the runtime class; types other
                // than these four add no lines here.
                switch (IssueType)
                {
                    case IssueType.Vulnerability:
                        sb.AppendLine($"          secondOrder: \"{IsSecondOrder}\"");
                        if (EntryPoint != null)
                        {
                            sb.AppendLine($"          entry: \"{EntryPoint.Value}\"");
                            sb.AppendLine($"          position:");
                            // Begin and end positions are each printed as [line; column].
                            sb.AppendLine($"                - [{EntryPoint.BeginLine}; {EntryPoint.BeginColumn}] ");
                            sb.AppendLine($"                - [{EntryPoint.EndLine}; {EntryPoint.EndColumn}] ");
                        }

                        if (Exploit != null)
                        {
                            // Trailing whitespace, including line breaks, is trimmed so the
                            // closing quote follows the text directly.
                            sb.AppendLine($"          exploit: \"{Exploit.Text.TrimEnd()}\"");
                        }

                        // Printed for every vulnerability, as empty quotes when
                        // AdditionalConditions is null.
                        sb.AppendLine($"          Additional Conditional: \"{AdditionalConditions}\"");
                        break;
                    case IssueType.Fingerprint:
                        sb.AppendLine($"          Component Name: \"{ComponentName}\"");
                        sb.AppendLine($"          Component Version: \"{ComponentVersion}\"");
                        break;
                    case IssueType.Configuration:
                        sb.AppendLine($"          Function: \"{Function}\"");
                        sb.AppendLine($"          Existing Value: \"{ExistingValue}\"");
                        sb.AppendLine($"          Recommended Value: \"{RecommendedValue}\"");
                        break;
                    case IssueType.YaraMatch:
                        sb.AppendLine($"          Rule Name: \"{RuleName}\"");
                        break;
                }

                // The dfd section appears only when SetDfd produced at least one step.
                if (Dfd?.Count > 0)
                {
                    sb.AppendLine("          dfd:");
                    foreach (var dfd in Dfd)
                    {
                        sb.AppendLine($"                - {dfd.TypeString}: \"{dfd.Segment}\"");
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// One rendered flow step: TypeString is "entry", "op" or "exit" as set in SetDfd, and
        /// Segment is the segment's text. Both are init-only, so a step is fixed once built.
        /// </summary>
        private class Dfd
        {
            public string TypeString { get; init; }

            public string Segment { get; init; }
        }
    }
}
