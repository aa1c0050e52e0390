/*
 * Async store for scan agents: insert returns the new Guid, update and delete return a bool, and
 * agents are found by name or id, counted, or listed by ids, status type, activity or inactive
 * interval. Every CancellationToken is optional.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.ScanScheduler;

namespace Repository.Common
{
    public interface IScanAgentRepository
    {
        Task<Guid> InsertAsync(ScanAgent entity, CancellationToken cancellationToken = default);
        Task<bool> UpdateAsync(ScanAgent entity, CancellationToken cancellationToken = default);
        Task<ScanAgent> GetAsync(string scanAgentName, CancellationToken cancellationToken = default);
        Task<ScanAgent> GetAsync(Guid scanAgentId, CancellationToken cancellationToken = default);
        /// <summary>
        /// The only listing that pairs agents with their scan source, through
        /// ScanAgentWithScanSource.
        /// </summary>
        Task<IReadOnlyCollection<ScanAgentWithScanSource>> GetAllWithScanSourceAsync(CancellationToken cancellationToken = default);
        Task<IReadOnlyCollection<ScanAgent>> GetAllAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// CountAsync and CountActiveAsync give totals as int without returning agents.
        /// </summary>
        Task<int> CountAsync(CancellationToken cancellationToken = default);
        Task<int> CountActiveAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns ids only, while GetAllActiveAsync returns full agents.
        /// </summary>
        Task<IReadOnlyCollection<Guid>> GetActiveIdsAsync(CancellationToken cancellationToken = default);
        Task<IReadOnlyCollection<ScanAgent>> GetAllAsync(IReadOnlyCollection<Guid> ids, CancellationToken cancellationToken = default);
        Task<IReadOnlyCollection<ScanAgent>> GetAllAsync(ScanAgentStatusType statusType, CancellationToken cancellationToken = default);
        /// <summary>
        /// inactiveInterval is a TimeSpan; the second overload narrows further by status type.
        /// </summary>
        Task<IReadOnlyCollection<ScanAgent>> GetAllByInactiveIntervalAsync(TimeSpan inactiveInterval, CancellationToken cancellationToken = default);
        Task<IReadOnlyCollection<ScanAgent>> GetAllByInactiveIntervalAsync(ScanAgentStatusType statusType, TimeSpan inactiveInterval, CancellationToken cancellationToken = default);
        Task<IReadOnlyCollection<ScanAgent>> GetAllActiveAsync(CancellationToken cancellationToken = default);
        Task<bool> DeleteAsync(Guid id, CancellationToken cancellationToken = default);
    }
}
