/*
 * Async project lookups that return only ids or an existence flag, never full project objects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Repository.Common
{
    public interface ILightProjectRepository
    {
        Task<IReadOnlyCollection<Guid>> GetAllIdsAsync(CancellationToken cancellationToken);

        Task<bool> IsProjectExistsAsync(Guid projectId, CancellationToken cancellationToken);
    }
}
