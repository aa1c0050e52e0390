/*
 * Reads and writes scan agents through LinqToDB, and each method uses a context of its own.
 * InsertAsync creates and disposes its context itself, while the other methods go through
 * UsingContextAsync. ScanAgent objects become rows through DbScanAgentEntity.ToDbConverter, and
 * queries end in Fetch or FetchWithProject to give agents back. The private Active filter is
 * shared by the methods that count, list or take the ids of active agents. The two
 * inactive-interval queries compute their cutoff from the UTC clock at the moment of the call.
 */
using LinqToDB;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Sql.DbModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using AI.Domain.ScanScheduler;

namespace Repository.Sql.ScanScheduler
{
    /// <summary>
    /// The registered scan agents. An agent is active while its status is not Offline, and inactive
    /// for an interval when it was last active before now minus that interval.
    /// </summary>
    public class ScanAgentRepository : RepositoryImpl, IScanAgentRepository
    {
        public ScanAgentRepository(ILogger<ScanAgentRepository> logger, DbContextFactory contextFactory) :
            base(logger, contextFactory)
        {
        }

        /// <summary>
        /// The returned id is entity.Id as passed in, not a value read back from the database, so
        /// the entity must already carry its id.
        /// </summary>
        public async Task<Guid> InsertAsync(ScanAgent entity, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            await context.InsertAsync(DbScanAgentEntity.ToDbConverter(entity), token: cancellationToken);
            return entity.Id;
        }

        /// <summary>
        /// Gives true when the update changed at least one row. An entity whose key matches no row
        /// gives false instead of failing.
        /// </summary>
        public Task<bool> UpdateAsync(ScanAgent entity, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context =>
                await context.UpdateAsync(DbScanAgentEntity.ToDbConverter(entity), token: cancellationToken) > 0);
        }

        /// <summary>
        /// FirstOrDefaultAsync gives the default of ScanAgent when no agent has this name. No order
        /// is set, so if several agents match, the one returned is not fixed.
        /// </summary>
        public Task<ScanAgent> GetAsync(string scanAgentName, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.ScanAgents.ByName(scanAgentName).Fetch().FirstOrDefaultAsync(cancellationToken));
        }

        public Task<ScanAgent> GetAsync(Guid scanAgentId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.ScanAgents.ById(scanAgentId).Fetch().FirstOrDefaultAsync(cancellationToken));
        }

        public Task<IReadOnlyCollection<ScanAgentWithScanSource>> GetAllWithScanSourceAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.ScanAgents.FetchWithProject().ToReadOnlyCollectionAsync<ScanAgentWithScanSource>(cancellationToken));
        }

        public Task<IReadOnlyCollection<ScanAgent>> GetAllAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.ScanAgents.Fetch().ToReadOnlyCollectionAsync(cancellationToken));
        }

        /// <summary>
        /// Counts every agent, whatever its status.
        /// </summary>
        public Task<int> CountAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.ScanAgents.CountAsync(cancellationToken));
        }

        public Task<int> CountActiveAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => Active(context.ScanAgents).CountAsync(cancellationToken));
        }

        public Task<IReadOnlyCollection<Guid>> GetActiveIdsAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => Active(context.ScanAgents).Select(x => x.Id).ToReadOnlyCollectionAsync(cancellationToken));
        }

        public Task<IReadOnlyCollection<ScanAgent>> GetAllAsync(IReadOnlyCollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.ScanAgents.ByIds(ids).Fetch().ToReadOnlyCollectionAsync(cancellationToken));
        }

        public Task<IReadOnlyCollection<ScanAgent>> GetAllAsync(ScanAgentStatusType statusType, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.ScanAgents.ByStatus(statusType).Fetch().ToReadOnlyCollectionAsync(cancellationToken));
        }

        public Task<IReadOnlyCollection<ScanAgent>> GetAllByInactiveIntervalAsync(TimeSpan inactiveInterval, CancellationToken cancellationToken = default)
        {
            // The cutoff is fixed once, before the query runs. For example, an interval of 10
            // minutes at 12:00 UTC gives 11:50. An agent last active at 11:49 is returned, but one
            // last active at exactly 11:50 is not, because the comparison is strict. A zero
            // interval returns every agent last active before now.
            var lastActiveBefore = DateTime.UtcNow - inactiveInterval;
            return UsingContextAsync(context => context.ScanAgents.Where(x => x.LastActiveDateTime < lastActiveBefore).Fetch().ToReadOnlyCollectionAsync(cancellationToken));
        }

        public Task<IReadOnlyCollection<ScanAgent>> GetAllByInactiveIntervalAsync(ScanAgentStatusType statusType, TimeSpan inactiveInterval, CancellationToken cancellationToken = default)
        {
            // Uses the same cutoff as the overload above, but only among agents of the given
            // status.
            var lastActiveBefore = DateTime.UtcNow - inactiveInterval;
            return UsingContextAsync(context => context.ScanAgents.ByStatus(statusType).Where(x => x.LastActiveDateTime < lastActiveBefore).Fetch().ToReadOnlyCollectionAsync(cancellationToken));
        }

        public Task<IReadOnlyCollection<ScanAgent>> GetAllActiveAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => Active(context.ScanAgents).Fetch().ToReadOnlyCollectionAsync(cancellationToken));
        }

        public Task<bool> DeleteAsync(Guid id, CancellationToken cancellationToken = default)
        {
            // Gives true when a row was deleted and false when no agent has that id.
            return UsingContextAsync(async context => await context.ScanAgents.ById(id).DeleteAsync(cancellationToken) > 0);
        }

        /// <summary>
        /// Only the status is checked here, not LastActiveDateTime. An agent that has been silent
        /// for a long time still counts as active until its status becomes Offline.
        /// </summary>
        private static IQueryable<DbScanAgentEntity> Active(IQueryable<DbScanAgentEntity> query) =>
            query.Where(x => x.StatusType != ScanAgentStatusType.Offline);
    }
}
