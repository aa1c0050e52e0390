/*
 * Serves issue statistics through IStatisticRepository by passing every call to one
 * StatisticRepositoryImpl built in the constructor from the given logger and context factory. No
 * method adds logic of its own. The single-item add and update methods wrap their argument in a
 * one-element collection so that the helper's collection-based methods can take it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.Contracts.Entities;
using Repository.Common;
using Repository.Sql.Tables;
using LinqToDB;
using Messages;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using Repository.Common.Extensions;
using Utilities.Common;

namespace Repository.Sql
{
    public class StatisticRepository
        : IStatisticRepository
    {
        private readonly StatisticRepositoryImpl _statImpl;
        public StatisticRepository(ILogger<StatisticRepository> logger,
                                   DbContextFactory contextFactory)
        {
            _statImpl = new StatisticRepositoryImpl(logger, contextFactory);
        }

        /// <summary>
        /// sortByAsc defaults to true and the token to default, so callers can omit both; from and
        /// to are nullable and are forwarded as given.
        /// </summary>
        public Task<IReadOnlyCollection<VulnerabilityTimeDistribEntity>> GetVulnTimeDistribAsync(
            IReadOnlyCollection<Guid> projectIds, DateTime? from, DateTime? to, bool sortByAsc = true,
            CancellationToken cancellationToken = default)
        {
            return _statImpl.GetVulnTimeDistribAsync(projectIds, from, to, sortByAsc, cancellationToken);
        }

        /// <summary>
        /// The Task result is a nullable pair, so callers must handle null as well as the Start and
        /// End values.
        /// </summary>
        public Task<(VulnerabilityStateEntity Start, VulnerabilityStateEntity End)?> GetVulnStateDistribAsync(
            IReadOnlyCollection<Guid> projectIds, CancellationToken cancellationToken = default)
        {
            return _statImpl.GetVulnStateDistribAsync(projectIds, cancellationToken);
        }

        public Task<IssueStatistic?>
            GetIssueStatisticAsync(Guid scanResultId, IssueType issueType, string?
                                       type, IssueLevel level, IssueApprovalState state, bool isSuppressed,
                                   CancellationToken cancellationToken)
        {
            return _statImpl.GetIssueStatisticAsync(scanResultId, issueType, type, level, state, isSuppressed, cancellationToken);
        }

        /// <summary>
        /// SingleElementCollection.Create lets one statistic reuse the helper's collection-based
        /// insert; UpdateIssueStatisticsAsync below does the same for updates.
        /// </summary>
        public Task AddIssueStatisticsAsync(IssueStatistic statistic, CancellationToken cancellationToken)
        {
            return _statImpl.AddIssueStatisticsAsync(SingleElementCollection.Create(statistic), cancellationToken);
        }

        public Task UpdateIssueStatisticsAsync(IssueStatistic statistic, CancellationToken cancellationToken)
        {
            return _statImpl.UpdateIssueStatisticsAsync(SingleElementCollection.Create(statistic), cancellationToken);
        }

        /// <summary>
        /// rejected and isSuppressed are nullable and are forwarded unchanged.
        /// </summary>
        public Task<IReadOnlyCollection<IssueStatisticByLevel>> GetIssueStatisticsByLevelAsync(
            IReadOnlyCollection<Guid> scanResultIds, bool? rejected, bool? isSuppressed,
            CancellationToken cancellationToken)
        {
            return _statImpl.GetIssueStatisticsByLevelAsync(scanResultIds, rejected, isSuppressed, cancellationToken);
        }
    }
}
