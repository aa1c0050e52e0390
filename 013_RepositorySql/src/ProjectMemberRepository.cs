/*
 * Stores and queries project membership rows through a LinqToDB context, each method passing its
 * query to the inherited UsingContextAsync as a lambda over that context. Writes first convert the
 * domain ProjectMember with DbProjectMemberEntity.ToDbConverter. Reads filter the ProjectMembers
 * table by id, user, project or role. Two reads join memberships to the Roles table on RoleId, so
 * callers get roles or permissions for a user rather than raw membership rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.Security.Entities;
using LinqToDB;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Sql.DbModel;

namespace Repository.Sql
{
    public class ProjectMemberRepository : RepositoryImpl, IProjectMemberRepository
    {
        public ProjectMemberRepository(ILogger<ProjectMemberRepository> logger, DbContextFactory contextFactory) : base(logger, contextFactory) { }

        /// <summary>
        /// SingleOrDefaultAsync gives the default value when no row has this id and throws if more
        /// than one row matches.
        /// </summary>
        public Task<ProjectMember> GetAsync(long id, CancellationToken cancellationToken) => UsingContextAsync(context => context.ProjectMembers.Where(x=>x.Id == id).Fetch().SingleOrDefaultAsync(cancellationToken));

        public Task<IReadOnlyCollection<ProjectMember>> GetAllAsync(CancellationToken cancellationToken) => UsingContextAsync(context => context.ProjectMembers.Fetch().ToReadOnlyCollectionAsync(cancellationToken));

        /// <summary>
        /// LinqToDB's InsertWithInt64IdentityAsync inserts the converted row and returns the
        /// identity value the database generated for it, as a long.
        /// </summary>
        public Task<long> InsertAsync(ProjectMember entity, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.InsertWithInt64IdentityAsync(DbProjectMemberEntity.ToDbConverter(entity), token: cancellationToken));

        /// <summary>
        /// LinqToDB matches the row on the converted entity's mapped primary key; if no row
        /// matches, nothing changes and no error is raised here.
        /// </summary>
        public Task UpdateAsync(ProjectMember entity, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.UpdateAsync(DbProjectMemberEntity.ToDbConverter(entity), token: cancellationToken));

        /// <summary>
        /// Deletes with a query instead of loading the row first, so an unknown id simply deletes
        /// zero rows.
        /// </summary>
        public Task DeleteAsync(long id, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.ProjectMembers.Where(x => x.Id == id).DeleteAsync(cancellationToken));

        /// <summary>
        /// The inner join keeps only memberships whose RoleId exists in Roles and returns the role
        /// row itself. Nothing removes duplicates, so two membership rows for the same user,
        /// project and role return that role twice.
        /// </summary>
        public Task<IReadOnlyCollection<Role>> GetProjectRolesForUserAsync(Guid userId, Guid projectId, CancellationToken token) =>
            UsingContextAsync(context => context.ProjectMembers
                .Where(x => x.UserId == userId).Where(x => x.ProjectId == projectId)
                .InnerJoin(context.Roles, (x, y) => x.RoleId == y.Id, (x, y) => y)
                .Fetch().ToReadOnlyCollectionAsync(token));

        /// <summary>
        /// Returns one entry per membership of the user across all projects, with ProjectId and
        /// RoleId from the membership and Permissions from the joined role. A user holding two
        /// roles in one project gets two entries for that project.
        /// </summary>
        public Task<IReadOnlyCollection<ProjectPermissions>> GetProjectsPermissionsForUserAsync(Guid userId, CancellationToken token) =>
            UsingContextAsync(context => context.ProjectMembers.Where(x => x.UserId == userId).InnerJoin(context.Roles,
                        (x, y) => x.RoleId == y.Id, (x, y) => new ProjectPermissions { ProjectId = x.ProjectId, RoleId = x.RoleId, Permissions = y.Permissions }).ToReadOnlyCollectionAsync(token));

        /// <summary>
        /// A plain filter on RoleId, so every project's members holding that role are returned
        /// together.
        /// </summary>
        public Task<IReadOnlyCollection<ProjectMember>> GetMembersInRoleAsync(long roleId, CancellationToken token) =>
            UsingContextAsync(context => context.ProjectMembers.Where(x => x.RoleId == roleId)
                .Fetch().ToReadOnlyCollectionAsync(token));

        public Task<IReadOnlyCollection<ProjectMember>> GetMembersInProjectAsync(Guid projectId, CancellationToken token) =>
            UsingContextAsync(context => context.ProjectMembers.Where(x => x.ProjectId == projectId)
                .Fetch().ToReadOnlyCollectionAsync(token));
    }
}
