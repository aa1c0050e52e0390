using Messages.DataContracts.Report;

namespace AI.Domain.Report;

/// <summary>
/// The report options last used by one user or one access token (exactly one of the two is set),
/// as IReportRepository stores and returns them.
/// </summary>
public class UserReportParameters
{
    public Guid? UserId { get; set; }
    public Guid? AccessTokenId { get; set; }
    public ReportFormatType FormatType { get; set; }
    public bool IncludeGlossary { get; set; }
    public bool UseFilters { get; set; }
    public Guid ReportTemplateId { get; set; }
    public string SaveAsPath { get; set; }
    public bool IncludeDFD { get; set; }
}
