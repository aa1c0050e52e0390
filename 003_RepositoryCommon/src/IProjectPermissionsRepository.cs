/*
 * Declares async insert, update and per-project lookup of ProjectPermissions; insert returns a
 * long key, and lookup by project Guid returns a collection, not a single record.
 */
using AI.Domain.Permission;

namespace Repository.Common;

public interface IProjectPermissionsRepository
{
    Task<long> InsertAsync(
        ProjectPermissions entity,
        CancellationToken cancellationToken);
    
    Task UpdateAsync(
        ProjectPermissions entity,
        CancellationToken cancellationToken);
    
    Task<IReadOnlyCollection<ProjectPermissions>> GetProjectPermissionsAsync(
        Guid projectId,
        CancellationToken cancellationToken);
}
