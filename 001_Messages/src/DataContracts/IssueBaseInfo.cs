/*
 * Carries a flat summary of one scan issue: its own id and its scan result's id, classification
 * enums, several file-and-line location pairs, component and rule details, and status flags. It is
 * only settable properties with no logic, so any combination of values can be sent.
 */
using Messages.DataContracts.Enums;
using MessagePack;
using System;
using System.Diagnostics.CodeAnalysis;
using AI.Domain.Issue;

namespace Messages.DataContracts
{
    [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Used in cross-platform serialization.")]
    public sealed class IssueBaseInfo
    {
        /// <summary>
        /// Id identifies the issue itself, while ScanResultId ties it to the scan result it belongs
        /// to.
        /// </summary>
        public Guid Id { get; set; }

        public Guid ScanResultId { get; set; }

        public IssueType IssueType { get; set; }

        public IssueApprovalState ApprovalState { get; set; }

        public IssueLevel Level { get; set; }

        public long Counter { get; set; }

        /// <summary>
        /// Each location is a file string plus a nullable line, so a missing line stays null
        /// instead of reading as 0.
        /// </summary>
        public string? BestPlaceToFixFile { get; set; }

        public int? BestPlaceToFixLine { get; set; }

        public bool IsSecondOrder { get; set; }

        public ScanMode ScanMode { get; set; }

        public bool IsFavorite { get; set; }

        public bool IsSuppressed { get; set; }

        public bool IsSuspected { get; set; }

        public bool HasJiraTicket { get; set; }

        public string? SourceFile { get; set; }

        public int? SourceLine { get; set; }

        public string? VulnerableValue { get; set; }

        public string? EntryPointFile { get; set; }

        public int? EntryPointLine { get; set; }

        public string? Function { get; set; }

        public string? ComponentName { get; set; }

        public string? ComponentVersion { get; set; }

        public string? Type { get; set; }

        public string? Source { get; set; }

        public string? RuleName { get; set; }

        public string? AdditionalConditions { get; set; }

        public bool IsNew { get; set; }
    }
}
