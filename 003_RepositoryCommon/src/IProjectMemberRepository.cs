/*
 * Declares async storage for ProjectMember records addressed by a long id, plus queries that read
 * membership from the user, role or project side.
 */
using AI.Domain.Permission;

namespace Repository.Common;

public interface IProjectMemberRepository
{
    Task<ProjectMember> GetAsync(
        long id,
        CancellationToken cancellationToken);

    Task<IReadOnlyCollection<ProjectMember>> GetAllAsync(
        CancellationToken cancellationToken);

    Task<long> InsertAsync(
        ProjectMember entity,
        CancellationToken cancellationToken);

    Task UpdateAsync(
        ProjectMember entity,
        CancellationToken cancellationToken);

    Task DeleteAsync(
        long id,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Narrows a user's roles to one project, so both the user Guid and the project Guid are
    /// needed.
    /// </summary>
    Task<IReadOnlyCollection<Role>> GetProjectRolesForUserAsync(
        Guid userId,
        Guid projectId,
        CancellationToken token);
    
    /// <summary>
    /// Returns ProjectPermissions records for the user in one call, rather than Role records as the
    /// per-project query does.
    /// </summary>
    Task<IReadOnlyCollection<ProjectPermissions>> GetProjectsPermissionsForUserAsync(
        Guid userId,
        CancellationToken token);

    Task<IReadOnlyCollection<ProjectMember>> GetMembersInRoleAsync(
        long roleId,
        CancellationToken token);

    Task<IReadOnlyCollection<ProjectMember>> GetMembersInProjectAsync(
        Guid projectId,
        CancellationToken token);
}
