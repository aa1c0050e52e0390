/*
 * Async store for PmRuleVulnType records; a single record can be fetched by Guid id or by name,
 * and all records can be read at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.PmRuleVulnTypes;

namespace Repository.Common
{
    public interface IPmRuleVulnTypesRepository
    {
        Task SaveTypeAsync(PmRuleVulnType pmRuleVulnType, CancellationToken cancellationToken);
        Task<PmRuleVulnType> GetTypeAsync(Guid id, CancellationToken cancellationToken);
        Task<PmRuleVulnType> GetTypeAsync(string name, CancellationToken cancellationToken);
        Task<IReadOnlyCollection<PmRuleVulnType>> GetTypesAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Deletion is by id only and reports a bool, while SaveTypeAsync returns nothing.
        /// </summary>
        Task<bool> DeleteTypeAsync(Guid id, CancellationToken cancellationToken);
    }
}
