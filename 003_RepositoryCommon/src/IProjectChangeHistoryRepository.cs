/*
 * Async access to change-history rows, read per branch and entity id, optionally narrowed by
 * ChangeObjectType, and written in bulk.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.ChangeHistory;

namespace Repository.Common
{
    public interface IProjectChangeHistoryRepository
    {
        Task<IReadOnlyCollection<ChangeHistoryRow>> GetAllAsync(Guid branchId, string entityId, CancellationToken cancellationToken);

        Task<IReadOnlyCollection<ChangeHistoryRow>> GetAllAsync(Guid branchId, string entityId, ChangeObjectType objectType, CancellationToken cancellationToken);

        Task<ChangeHistoryRow> GetAsync(long id, CancellationToken cancellationToken);

        /// <summary>
        /// entityId and the token are optional, so a caller may pass only the branch id and object
        /// type.
        /// </summary>
        Task<ChangeHistoryRow> GetLastAsync(Guid branchId, ChangeObjectType objectType, string entityId = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns one collection of long ids for the whole batch of rows, the same key type
        /// GetAsync takes.
        /// </summary>
        Task<IReadOnlyCollection<long>> BulkCopyAsync(IReadOnlyCollection<ChangeHistoryRow> entity, CancellationToken cancellationToken);
    }
}
