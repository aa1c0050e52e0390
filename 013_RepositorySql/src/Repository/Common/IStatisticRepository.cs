/*
 * Declares a store of issue statistics. Single statistics are read, added and updated one at a
 * time. GetIssueStatisticAsync looks one up by scan result, issue type, an optional type, level,
 * approval state and suppression, and its nullable result allows for no match. The remaining
 * methods summarize over sets of projects or scan results.
 */
using AI.Enterprise.Contracts.Entities;
using Messages.DataContracts.Enums;

namespace Repository.Common
{
    /// <summary>
    /// Issue statistics of scan results and their distribution over time and state.
    /// </summary>
    public interface IStatisticRepository
    {
        Task<IReadOnlyCollection<VulnerabilityTimeDistribEntity>> GetVulnTimeDistribAsync(
            IReadOnlyCollection<Guid> projectIds, DateTime? from, DateTime? to, bool sortByAsc = true,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// The whole tuple is nullable: either there is no result at all, or there is both a Start
        /// and an End state.
        /// </summary>
        Task<(VulnerabilityStateEntity Start, VulnerabilityStateEntity End)?> GetVulnStateDistribAsync(
            IReadOnlyCollection<Guid> projectIds, CancellationToken cancellationToken = default);

        Task<IssueStatistic?> GetIssueStatisticAsync(Guid scanResultId, IssueType issueType, string? type,
            IssueLevel level, IssueApprovalState state, bool isSuppressed, CancellationToken cancellationToken);

        Task AddIssueStatisticsAsync(IssueStatistic statistic, CancellationToken cancellationToken);

        Task UpdateIssueStatisticsAsync(IssueStatistic statistic, CancellationToken cancellationToken);

        Task<IReadOnlyCollection<IssueStatisticByLevel>> GetIssueStatisticsByLevelAsync(
            IReadOnlyCollection<Guid> scanResultIds, bool? rejected, bool? isSuppressed,
            CancellationToken cancellationToken);
    }
}
