/*
 * Reads and writes scan queue rows through LINQ to DB, with each call opening a context through
 * the base class's UsingContextAsync, except DeleteAsync, which creates and disposes its own.
 * Entity reads filter ScanQueueItems, attach project data with WithProject, load the rows and then
 * convert them with DbScanQueueEntity.FromDbConverter into a read-only collection or a single
 * entity. Writes convert the entity with ToDbConverter before inserting or updating it.
 * GetFirstPendingAsync picks the oldest queued item whose project has no item in Scanning or
 * Tracking status.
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

using AI.Enterprise.Contracts;
using AI.Enterprise.Contracts.Common;
using AI.Enterprise.Contracts.ScanScheduler;
using Utilities.Common.Extensions;

namespace Repository.Sql.ScanScheduler
{
    public class ScanQueueRepository: RepositoryImpl, IScanQueueRepository
    {
        public ScanQueueRepository(ILogger<ScanQueueRepository> logger, DbContextFactory contextFactory) : 
            base(logger, contextFactory)
        {
        }

        public Task<IReadOnlyCollection<ScanQueueItemEntity>> GetAllAsync(
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context =>
            {
                // Only this overload drops Archived items. The conversion runs after ToListAsync,
                // so it happens in memory and is not translated to SQL.
                var result = (await context.ScanQueueItems
                    .Where(x => x.StatusType != ScanStatusType.Archived)
                    .WithProject()
                    .ToListAsync(cancellationToken))
                    .Select(DbScanQueueEntity.FromDbConverter)
                    .ToList()
                    .ToReadOnlyCollection();

                return result;
            });
        }

        public Task<IReadOnlyCollection<ScanQueueItemEntity>> GetAllAsync(
            IReadOnlyCollection<ScanStatusType> statusTypes, 
            bool orderByQueuingDate = false,
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context =>
            {
                // The null check is the condition of this Where, so a null statusTypes skips the
                // status filter instead of calling Contains on null. Items of every status are
                // then returned, archived ones included.
                var query = context.ScanQueueItems
                    .Where(statusTypes != null, x => statusTypes.Contains(x.StatusType));
                // Without orderByQueuingDate no OrderBy is added, so rows come back in whatever
                // order the database returns them.
                var result = (await (orderByQueuingDate ? query.OrderBy(x => x.QueuingDateTime) : query)
                    .WithProject()
                    .ToListAsync(cancellationToken))
                    .Select(DbScanQueueEntity.FromDbConverter)
                    .ToList()
                    .ToReadOnlyCollection();

                return result;
            });
        }

        public Task<IReadOnlyCollection<ScanQueueItemEntity>> GetAgentQueueAsync(
            Guid scanAgentId,
            IReadOnlyCollection<ScanStatusType> statusTypes,
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context =>
            {
                // The agent filter always applies. The status filter is optional, as in the other
                // GetAllAsync overload.
                var result = (await context.ScanQueueItems
                    .Where(x => x.AgentId == scanAgentId)
                    .Where(statusTypes != null, x => statusTypes.Contains(x.StatusType))
                    .WithProject()
                    .ToListAsync(cancellationToken))
                    .Select(DbScanQueueEntity.FromDbConverter)
                    .ToList()
                    .ToReadOnlyCollection();

                return result;
            });
        }

        /// <summary>
        /// Same result as GetAgentQueueAsync, exposed under the GetAllAsync name.
        /// </summary>
        public Task<IReadOnlyCollection<ScanQueueItemEntity>> GetAllAsync(
            Guid scanAgentId,
            IReadOnlyCollection<ScanStatusType> statusTypes,
            CancellationToken cancellationToken = default) => GetAgentQueueAsync(scanAgentId, statusTypes, cancellationToken);

        /// <summary>
        /// The task's value is the 64-bit identity that the database generated for the new row.
        /// </summary>
        public Task<long> InsertAsync(ScanQueueItemEntity entity, 
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context
                    .InsertWithInt64IdentityAsync(DbScanQueueEntity.ToDbConverter(entity), 
                        token: cancellationToken)
                );
        }

        public Task UpdateAsync(ScanQueueItemEntity entity,
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context
                .UpdateAsync(DbScanQueueEntity.ToDbConverter(entity),
                        token: cancellationToken)
            );
        }

        /// <summary>
        /// Returns the queuing date of the deleted entry, or null when no entry has this id.
        /// </summary>
        public async Task<DateTime?> DeleteAsync(long id, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            var query = context.ScanQueueItems.Where(x => x.Id == id);
            // Casting to DateTime? makes a missing row yield null rather than default(DateTime),
            // so callers can tell "not found" apart from a real date.
            var queuingDateTime = await query.Select(x => (DateTime?)x.QueuingDateTime).FirstOrDefaultAsync(cancellationToken);

            // The delete runs even when the lookup found nothing. It then removes zero rows, and
            // the method returns null.
            await query.DeleteAsync(cancellationToken);
            return queuingDateTime;
        }

        public Task<ScanQueueItemEntity> GetByIdAsync(long id, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context =>
            {
                var result = await context.ScanQueueItems
                    .Where(x => x.Id == id)
                    .WithProject()
                    .FirstOrDefaultAsync(cancellationToken);

                // No matching row gives null instead of a converted entity.
                return result?.FromDbConverter();
            });
        }

        public Task<ScanQueueItemEntity> GetByScanResultIdAsync(Guid scanResultId,
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context =>
            {
                var result = await context.ScanQueueItems
                    .Where(x => x.ScanResultId == scanResultId)
                    .WithProject()
                    .FirstOrDefaultAsync(cancellationToken);

                return result?.FromDbConverter();
            });
        }

        public Task<ScanQueueItemEntity> GetFirstPendingAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context =>
            {
                // This is an anti-join. Each Queued item x is matched with any item y of the same
                // project in Scanning or Tracking status, and keeping z.y == null leaves only
                // items whose project has no such item. For example, if project P has A Scanning
                // and B Queued, B gets paired with A and is dropped. If project Q has C and D both
                // Queued, both stay, and the item with the earliest QueuingDateTime is returned.
                var result = await context.ScanQueueItems.Where(x => x.StatusType == ScanStatusType.Queued)

                    .LeftJoin(
                        context.ScanQueueItems.Where(x => _scanStatusTypes.Contains(x.StatusType)), 
                        (x, y) => x.ProjectId == y.ProjectId,
                        (x, y) => new { x, y })

                    .Where(z => z.y == null)
                    .Select(z => z.x)
                    .WithProject()
                    .OrderBy(x => x.QueuingDateTime)
                    .FirstOrDefaultAsync(cancellationToken);

                return result?.FromDbConverter();
            });
        }

        /// <summary>
        /// These statuses block a project's queued items from being picked in GetFirstPendingAsync.
        /// </summary>
        private static readonly ScanStatusType[] _scanStatusTypes = { ScanStatusType.Scanning, ScanStatusType.Tracking };
    }
}
