using Messages.DataContracts.Report;

namespace AI.Enterprise.Contracts
{
    /// <summary>
    /// A project setting of one user or of one access token (exactly one of the two is set).
    /// </summary>
    public class UserProjectSettingsEntity
    {
        public Guid ProjectId { get; set; }
        public Guid? UserId { get; set; }
        public Guid? AccessTokenId { get; set; }
        public bool IsPinned { get; set; }
    }

    /// <summary>
    /// The report options last used by one user or one access token (exactly one of the two is set).
    /// </summary>
    public class UserReportParametersEntity : AI.Domain.Report.UserReportParameters
    {
    }

    /// <summary>
    /// One recorded change of a project; Details holds the changed values by name.
    /// </summary>
    public class ProjectChangeHistoryRowEntity
    {
        public long Id { get; set; }
        public AI.Domain.ChangeHistory.ChangeObjectType ChangeObjectType { get; set; }
        public Guid? UserId { get; set; }
        public Guid? AccessTokenId { get; set; }
        public bool InitiatorIsSystem { get; set; }
        public DateTime ChangedDateTime { get; set; }
        public string? RelatedEntityId { get; set; }
        public string? Comment { get; set; }
        public Dictionary<string, ChangeHistoryDetailEntity>? Details { get; set; }
        public Guid? ProjectId { get; set; }
    }

    /// <summary>
    /// The value of one changed field before and after the change.
    /// </summary>
    public class ChangeHistoryDetailEntity
    {
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
