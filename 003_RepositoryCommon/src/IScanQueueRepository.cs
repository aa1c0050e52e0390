/*
 * Async store for scan queue items keyed by long ids: InsertAsync returns the id that GetByIdAsync
 * and DeleteAsync take, and items can also be found by scan result Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.ScanScheduler;

namespace Repository.Common
{
    public interface IScanQueueRepository
    {
        /// <summary>
        /// statusTypes defaults to null and orderByQueuingDate to false, so a bare call passes no
        /// status list and no ordering request.
        /// </summary>
        Task<IReadOnlyCollection<ScanQueueItem>> GetAllAsync(
            IReadOnlyCollection<ScanStatusType> statusTypes = null,
            bool orderByQueuingDate = false,
            CancellationToken cancellationToken = default
        );
        Task<IReadOnlyCollection<ScanQueueItem>> GetAllAsync(Guid scanAgentId, IReadOnlyCollection<ScanStatusType> statusTypes,
            CancellationToken cancellationToken = default);
        Task<ScanQueueItem> GetByIdAsync(long id, CancellationToken cancellationToken = default);
        Task<ScanQueueItem> GetByScanResultIdAsync(Guid scanResultId, CancellationToken cancellationToken = default);
        Task<long> InsertAsync(ScanQueueItem entity, CancellationToken cancellationToken = default);
        Task UpdateAsync(ScanQueueItem entity, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a nullable DateTime rather than a flag, so callers must handle null.
        /// </summary>
        Task<DateTime?> DeleteAsync(long id, CancellationToken cancellationToken = default);
    }
}
