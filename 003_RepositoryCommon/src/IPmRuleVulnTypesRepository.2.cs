/*
 * Stores PM rule vulnerability types through a single save method. Types can be looked up by Guid
 * id or by name, listed in full as a read-only collection, or deleted by id, with deletion
 * reporting its outcome as a bool.
 */
#region << Using >>

using AI.Domain.PmRuleVulnTypes;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Repository.Common
{
    public interface IPmRuleVulnTypesRepository
    {
        Task SaveTypeAsync(PmRuleVulnType pmRuleVulnType, CancellationToken cancellationToken);

        Task<PmRuleVulnType> GetTypeAsync(Guid id, CancellationToken cancellationToken);

        Task<PmRuleVulnType> GetTypeAsync(string name, CancellationToken cancellationToken);

        Task<IReadOnlyCollection<PmRuleVulnType>> GetTypesAsync(CancellationToken cancellationToken);

        Task<bool> DeleteTypeAsync(Guid id, CancellationToken cancellationToken);
    }
}
