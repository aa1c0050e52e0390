/*
 * A narrow project lookup that lists all project ids and checks whether one id exists. It returns
 * only Guids and a bool, never Project objects.
 */
#region << Using >>

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Repository.Common
{
    public interface ILightProjectRepository
    {
        Task<IReadOnlyCollection<Guid>> GetAllIdsAsync(CancellationToken cancellationToken);

        Task<bool> IsProjectExistsAsync(Guid projectId, CancellationToken cancellationToken);
    }
}
