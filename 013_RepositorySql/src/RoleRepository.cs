/*
 * Manages rows of the Roles table through a LinqToDB context supplied by the inherited
 * UsingContextAsync. Writes convert domain roles with DbRoleEntity.ToDbConverter. Single-role
 * reads and deletes go through the ById helper, lists go through ByIds, and global roles are
 * selected by their IsGlobal flag.
 */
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
    public class RoleRepository : RepositoryImpl, IRoleRepository
    {
        public RoleRepository(ILogger<RoleRepository> logger, DbContextFactory contextFactory) : base(logger, contextFactory) { }
        public Task<long> InsertAsync(Role entity, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.InsertWithInt64IdentityAsync(DbRoleEntity.ToDbConverter(entity), token: cancellationToken));

        /// <summary>
        /// LinqToDB matches the row to update on the converted entity's primary key.
        /// </summary>
        public Task UpdateAsync(Role entity, CancellationToken cancellationToken) => UsingContextAsync(context => context.UpdateAsync(DbRoleEntity.ToDbConverter(entity), token: cancellationToken));

        /// <summary>
        /// Deletes with a query on the id without loading the role first.
        /// </summary>
        public Task DeleteAsync(long id, CancellationToken cancellationToken) => UsingContextAsync(context => context.Roles.ById(id).DeleteAsync(cancellationToken));

        /// <summary>
        /// SingleOrDefaultAsync gives the default value when no role has the id and throws if more
        /// than one matches.
        /// </summary>
        public Task<Role> GetAsync(long id, CancellationToken cancellationToken) => UsingContextAsync(context =>
            context.Roles.ById(id).Fetch().SingleOrDefaultAsync(cancellationToken));

        /// <summary>
        /// Delegates to the list overload with a null id list; which rows a null filter selects is
        /// decided by ByIds.
        /// </summary>
        public Task<IReadOnlyCollection<Role>> GetAllAsync(CancellationToken cancellationToken) => GetAllAsync(null, cancellationToken);

        public Task<IReadOnlyCollection<Role>> GetAllAsync(IReadOnlyCollection<long> ids, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.Roles.ByIds(ids).Fetch().ToReadOnlyCollectionAsync(cancellationToken));

        /// <summary>
        /// Returns only the roles whose IsGlobal column is true.
        /// </summary>
        public Task<IReadOnlyCollection<Role>> GetGlobalRolesAsync(CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.Roles.Where(x => x.IsGlobal).Fetch().ToReadOnlyCollectionAsync(cancellationToken));
    }
}
