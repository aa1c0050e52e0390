using AI.Domain.Permission;

namespace Repository.Common;

/// <summary>
/// Declares async create, update, delete and read of Role records keyed by a long id, plus several
/// bulk reads.
/// </summary>
public interface IRoleRepository
{
    Task<long> InsertAsync(
        Role entity,
        CancellationToken cancellationToken);

    Task UpdateAsync(
        Role entity,
        CancellationToken cancellationToken);

    Task DeleteAsync(
        long id,
        CancellationToken cancellationToken);
    
    Task<Role> GetAsync(
        long id,
        CancellationToken cancellationToken);

    Task<IReadOnlyCollection<Role>> GetAllAsync(
        CancellationToken cancellationToken);

    /// <summary>
    /// This overload of GetAllAsync limits the read to the given role ids.
    /// </summary>
    Task<IReadOnlyCollection<Role>> GetAllAsync(
        IReadOnlyCollection<long> ids,
        CancellationToken cancellationToken);

    /// <summary>
    /// Returns the global subset of roles, as opposed to the unfiltered GetAllAsync overload.
    /// </summary>
    Task<IReadOnlyCollection<Role>> GetGlobalRolesAsync(
        CancellationToken cancellationToken);
}
