/*
 * Reads and writes global memberships that link a user id to a role. Each method passes a lambda
 * to the inherited UsingContextAsync, which supplies the data context, so no state is kept between
 * calls. Writes convert the entity with DbGlobalMemberEntity.ToDbConverter before calling
 * LinqToDB. GetUserIdsInRoleAsync reuses GetMembersInRoleAsync instead of running its own query.
 */
using System;
using System.Linq;
using Repository.Common;
using System.Threading;
using System.Threading.Tasks;
using LinqToDB;
using System.Collections.Generic;
using AI.Enterprise.Security.Entities;
using System.Transactions;
using Repository.Sql.DbModelConverters;
using Microsoft.Extensions.Logging;
using LinqToDB.Data;
using Repository.Sql.DbModel.Scripts;
using Repository.Sql.DbModel;

namespace Repository.Sql
{
    public class GlobalMemberRepository : RepositoryImpl, IGlobalMemberRepository
    {
        public GlobalMemberRepository(ILogger<GlobalMemberRepository> logger, DbContextFactory contextFactory) : base(logger, contextFactory)
        {
        }

        #region IMemberRepository
        public Task<IReadOnlyCollection<Role>> GetGlobalRolesForUserAsync(Guid userId, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context =>
            {
                // LoadWith makes LinqToDB join the Role association, so selecting x.Role returns
                // populated roles. A user with several membership rows yields one role per row.
                return context.GlobalMembers.Where(x => x.UserId == userId).LoadWith(x => x.Role)
                .Select(x => x.Role).Fetch().ToReadOnlyCollectionAsync(cancellationToken);
            });
        }

        public async Task<IReadOnlyCollection<Guid>> GetUserIdsInRoleAsync(long roleId, CancellationToken cancellationToken)
        {
            // Whole member rows are loaded and only UserId is kept, in memory. Duplicates are not
            // removed, so a user with two rows for the role appears twice.
            var retVal = (await GetMembersInRoleAsync(roleId, cancellationToken)).Select(x => x.UserId).ToList();
            return retVal;
        }

        public Task<IReadOnlyCollection<GlobalMember>> GetMembersInRoleAsync(long roleId, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context =>
            {
                return context.GlobalMembers.Where(x => x.RoleId == roleId).Fetch().ToReadOnlyCollectionAsync(cancellationToken);
            });
        }

        #endregion

        #region IRepository
        public Task<GlobalMember> GetAsync(long id, CancellationToken cancellationToken)
        {
            // SingleOrDefaultAsync gives null when no row has the id and throws if more than one
            // does.
            return UsingContextAsync(context => context.GlobalMembers.Where(x => x.Id == id).Fetch().SingleOrDefaultAsync(cancellationToken));
        }

        public Task<long> InsertAsync(GlobalMember entity, CancellationToken cancellationToken)
        {
            // Returns the identity value the database generates for the new row.
            return UsingContextAsync(context => context.InsertWithInt64IdentityAsync(DbGlobalMemberEntity.ToDbConverter(entity), token: cancellationToken));
        }

        public Task UpdateAsync(GlobalMember entity, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context => context.UpdateAsync(DbGlobalMemberEntity.ToDbConverter(entity), token: cancellationToken));
        }

        public Task DeleteAsync(long id, CancellationToken cancellationToken)
        {
            // Runs as a single delete statement filtered by id without reading the row first. A
            // missing id deletes nothing.
            return UsingContextAsync(context => context.GlobalMembers.Where(x => x.Id == id).DeleteAsync(cancellationToken));
        }

        public Task<IReadOnlyCollection<GlobalMember>> GetAllAsync(CancellationToken cancellationToken)
        {
            return UsingContextAsync(context => context.GlobalMembers.Fetch().ToReadOnlyCollectionAsync(cancellationToken));
        }
        #endregion
    }
}
