/*
 * Holds the options for generating one user report, serialized by MessagePack under string keys.
 * GetDefault builds a starting set from a report folder and the available templates. Equals and
 * GetHashCode cover all eleven serialized fields and compare SaveAsPath case-insensitively in
 * both, so instances that are equal also hash alike. Clone makes a separate instance by
 * serializing to MessagePack and reading the bytes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Common;
using MessagePack;
using Utilities.Common.Extensions;

namespace Messages.DataContracts.Report
{
    [MessagePackObject]
    public sealed class UserReportParameters : IEquatable<UserReportParameters>
    {
        [Key("id")]
        public long Id { get; set; }

        [Key("saveAsPath")]
        public string SaveAsPath { get; set; }

        [Key("useFilters")]
        public bool UseFilters { get; set; }

        [Key("includeDFD")]
        public bool IncludeDFD { get; set; }

        [Key("includeGlossary")]
        public bool IncludeGlossary { get; set; }

        [Key("reportTemplateId")]
        public Guid ReportTemplateId { get; set; }

        [Key("formatType")]
        public ReportFormatType FormatType { get; set; }

        [Key("createPdfPrintVersion")]
        public bool CreatePdfPrintVersion { get; set; }

        [Key("includeSuppressedVulnerabilities")]
        public bool IncludeSuppressedVulnerabilities { get; set; }

        [Key("includeDiscardedVulnerabilities")]
        public bool IncludeDiscardedVulnerabilities { get; set; }

        [Key("includeSuspectedVulnerabilities")]
        public bool IncludeSuspectedVulnerabilities { get; set; }

        /// <summary>
        /// Returns default user report paramters
        /// </summary>
        /// <param name="reportFolder">Default export path. Must not be empty</param>
        /// <param name="reports">List of report templates</param>
        /// <returns>Created user report parameters</returns>
        public static UserReportParameters GetDefault(string reportFolder, IReadOnlyCollection<ReportTemplate> reports)
        {
            // Whitespace-only and empty paths are rejected too, but are still reported as
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(reportFolder))
            {
                throw new ArgumentNullException(nameof(reportFolder));
            }
            if (reports == null)
            {
                throw new ArgumentNullException(nameof(reports));
            }
            // Prefers the first favourite template in enumeration order and otherwise takes the
            // first template of any kind; an empty collection makes First() throw
            // InvalidOperationException. For example, templates [A, B(fav), C(fav)] give B, and
            // [A, C] give A.
            var defaultReport = reports.FirstOrDefault(x => x.IsFavorite) ?? reports.First();
            // Fields not set here keep their type defaults: Id is 0, and UseFilters,
            // CreatePdfPrintVersion and all three vulnerability-inclusion flags are false.
            return new UserReportParameters
            {
                SaveAsPath = reportFolder,
                IncludeGlossary = true,
                IncludeDFD = true,
                FormatType = ReportFormatType.Html,
                ReportTemplateId = defaultReport.Id
            };
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UserReportParameters);
        }

        public bool Equals(UserReportParameters other)
        {
            // The path comparison ignores case, so "C:\Reports" and "c:\reports" count as equal;
            // every other field must match exactly.
            return other != null &&
                   Id == other.Id &&
                   SaveAsPath.OrdinalIgnoreCaseEquals(other.SaveAsPath) && 
                   UseFilters == other.UseFilters &&
                   IncludeDFD == other.IncludeDFD &&
                   IncludeGlossary == other.IncludeGlossary &&
                   ReportTemplateId.Equals(other.ReportTemplateId) &&
                   FormatType == other.FormatType && 
                   CreatePdfPrintVersion == other.CreatePdfPrintVersion &&
                   IncludeSuppressedVulnerabilities == other.IncludeSuppressedVulnerabilities &&
                   IncludeDiscardedVulnerabilities == other.IncludeDiscardedVulnerabilities && 
                   IncludeSuspectedVulnerabilities == other.IncludeSuspectedVulnerabilities;
        }

        public override int GetHashCode()
        {
            // The seed and the order of the Add calls decide the hash value. The string comparer
            // must stay in step with Equals, otherwise two equal instances could hash differently.
            // FormatType is mixed in as its int value.
            return new AI.Common.HashCode(-810779764)
                .Add(Id)
                .Add(SaveAsPath, StringComparer.OrdinalIgnoreCase)
                .Add(UseFilters)
                .Add(IncludeDFD)
                .Add(IncludeGlossary)
                .Add(ReportTemplateId.GetHashCode())
                .Add((int)FormatType)
                .Add(CreatePdfPrintVersion)
                .Add(IncludeSuppressedVulnerabilities)
                .Add(IncludeDiscardedVulnerabilities)
                .Add(IncludeSuspectedVulnerabilities);
        }

        /// <summary>
        /// Only members with Key attributes survive the round trip; here that is every property, so
        /// the clone matches the original field for field.
        /// </summary>
        public UserReportParameters Clone() => MessagePackSerializer.Deserialize<UserReportParameters>(MessagePackSerializer.Serialize(this));
    }
}
