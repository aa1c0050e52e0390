/*
 * Declares async access to global role memberships, meaning the GlobalMember records themselves,
 * addressed by a long id, plus queries that join them to roles from either the user's side or the
 * role's side.
 */
using AI.Domain.Permission;

namespace Repository.Common;

public interface IGlobalMemberRepository
{
    Task<IReadOnlyCollection<Role>> GetGlobalRolesForUserAsync(
        Guid userId,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Unlike GetMembersInRoleAsync, this returns only the Guid user ids, not the member records.
    /// </summary>
    Task<IReadOnlyCollection<Guid>> GetUserIdsInRoleAsync(
        long roleId,
        CancellationToken cancellationToken);
    
    Task<IReadOnlyCollection<GlobalMember>> GetMembersInRoleAsync(
        long roleId,
        CancellationToken cancellationToken);
    
    Task<GlobalMember> GetAsync(
        long id,
        CancellationToken cancellationToken);

    Task<long> InsertAsync(
        GlobalMember entity,
        CancellationToken cancellationToken);
    
    Task UpdateAsync(
        GlobalMember entity,
        CancellationToken cancellationToken);

    Task DeleteAsync(
        long id,
        CancellationToken cancellationToken);

    Task<IReadOnlyCollection<GlobalMember>> GetAllAsync(
        CancellationToken cancellationToken);
}
