/*
 * Reads and writes user rows through LinqToDB, turning them into UserEntity results. Each method
 * gets a data context from the base class, either through UsingContextAsync or by calling
 * CreateContext and disposing it itself. Most reads filter context.Users, pass the query through
 * Queries.WithAuthProvider and Queries.Fetch, then return one user or a read-only collection. The
 * root user is left out of search, the by-provider and external lists and both bulk inactivations,
 * but GetAllAsync, GetCountAsync and the single-user lookups still include it. The two bulk
 * inactivations select ids and update them inside one transaction.
 */
using AI.Enterprise.Contracts;
using AI.Enterprise.Security.Entities;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Sql.DbModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static LinqToDB.Async.AsyncExtensions;
using static LinqToDB.DataExtensions;
using static LinqToDB.LinqExtensions;
using static LinqToDB.Sql;
using static Repository.Sql.LinqUtils;

namespace Repository.Sql
{
    public class UserRepository : RepositoryImpl, IUserRepository
    {
        /// <summary>
        /// The cast makes this call the ILogger overload below. Without it, the call would resolve
        /// to this same constructor, because ILogger&lt;UserRepository&gt; is the more specific
        /// match.
        /// </summary>
        public UserRepository(ILogger<UserRepository> logger, DbContextFactory contextFactory)
            : this((ILogger)logger, contextFactory)
        {
        }

        public UserRepository(ILogger logger, DbContextFactory contextFactory)
            : base(logger, contextFactory)
        {
        }

        /// <inheritdoc />
        public Task<UserEntity> GetAsync(Guid id, CancellationToken cancellationToken)
        {
            //getting users without validation
            return UsingContextAsync(context =>
            {
                // SingleOrDefaultAsync gives null when no row has the id and throws if more than
                // one matches.
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                        Queries.ById(context.Users, id)
                    )).SingleOrDefaultAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<Guid> InsertAsync(UserEntity entity, CancellationToken cancellationToken)
        {
            return UsingContextAsync(async context =>
            {
                // The entity is converted to its database model, and the generated identity comes
                // back as an object that is cast to Guid. Any Id already set on the entity is not
                // what this method returns.
                return (Guid)await context.InsertWithIdentityAsync(DbUserEntity.ToDbConverter(entity), token: cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task UpdateAsync(UserEntity entity, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context =>
            {
                // Builds one UPDATE statement that writes only the listed columns. A null
                // AuthProvider clears AuthProviderId. ModifiedDate takes the database's current
                // UTC timestamp. If no row has the id, nothing changes and no error is raised.
                return Queries.ById(context.Users, entity.Id)
                    .Set(x => x.Name, entity.Name)
                    .Set(x => x.Email, entity.Email)
                    .Set(x => x.Login, entity.Login)
                    .Set(x => x.IsActive, entity.IsActive)
                    .Set(x => x.IsExternal, entity.IsExternal)
                    .Set(x => x.NeedChangePassword, entity.NeedChangePassword)
                    .Set(x => x.AuthProviderId, entity.AuthProvider?.Id)
                    .Set(x => x.LastLoginDate, entity.LastLoginDate)
                    .Set(x => x.ModifiedDate, CurrentTimestampUtc)
                    .UpdateAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<IReadOnlyCollection<UserEntity>> SearchAsync(
            string searchValue,
            CancellationToken cancellationToken)
        {
            //getting users without validation
            return UsingContextAsync(context =>
            {
                // This is a case-insensitive prefix match: the columns are lowered in SQL and the
                // search value is lowered before it is compared. For example, "jo" matches a user
                // whose login is "John" or whose email is "jo@x". Root is excluded.
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                    context.Users
                    .Where(x => !x.IsRoot)
                    .Where(x =>
                        Lower(x.Name).StartsWith(searchValue.ToLower()) ||
                        Lower(x.Login).StartsWith(searchValue.ToLower()) ||
                        Lower(x.Email).StartsWith(searchValue.ToLower())))
                ).ToReadOnlyCollectionAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<IReadOnlyCollection<UserEntity>> GetAllAsync(
            CancellationToken cancellationToken)
        {
            //getting users without validation
            return UsingContextAsync(context =>
            {
                // Unlike SearchAsync, this includes the root user.
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                        context.Users
                    )).ToReadOnlyCollectionAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<int> GetCountAsync(
            CancellationToken cancellationToken)
        {
            // Counts every row, including root and inactive users.
            return UsingContextAsync(context => context.Users.CountAsync(cancellationToken));
        }

        /// <inheritdoc />
        public Task<IReadOnlyCollection<UserEntity>> GetAllByProviderIdAsync(Guid providerId, CancellationToken cancellationToken)
        {
            //getting users without validation
            return UsingContextAsync(context =>
            {
                // The filters come after WithAuthProvider, so they can reach
                // AuthProvider.SettingsId.
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                    context.Users)
                    .Where(x => !x.IsRoot)
                    .Where(x => x.AuthProvider.SettingsId == providerId)).ToReadOnlyCollectionAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<IReadOnlyCollection<UserEntity>> GetAllExternalAsync(
            AuthProviderScheme? scheme = null,
            CancellationToken cancellationToken = default)
        {

            //getting users without validation
            return UsingContextAsync(context =>
            {
                // LinqToDB's conditional Where adds the scheme filter only when scheme has a
                // value. A null scheme returns all non-root external users.
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                    context.Users)
                    .Where(x => !x.IsRoot)
                    .Where(x => x.IsExternal)
                    .Where(scheme.HasValue, x => x.AuthProvider.Scheme == scheme)).ToReadOnlyCollectionAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<IReadOnlyCollection<UserEntity>> GetAllByUserIdsAsync(
            IReadOnlyCollection<Guid> userIds,
            CancellationToken cancellationToken)
        {
            //getting users without validation
            return UsingContextAsync(context =>
            {
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                        Queries.ByIds(context.Users, userIds))
                    ).ToReadOnlyCollectionAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<UserEntity> GetByLoginAsync(string login, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context =>
            {
                // Matches the login exactly, whether the user is active or not. Two rows with the
                // same login make SingleOrDefaultAsync throw.
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                        context.Users.Where(x => x.Login == login)
                    ))
                    .SingleOrDefaultAsync(cancellationToken);
            });
        }

        /// <summary>
        /// Whether SearchAsync finds any user for the same search value.
        /// </summary>
        public async Task<bool> IsUserExistsAsync(string searchValue, CancellationToken cancellationToken)
        {
            // Loads the whole search result just to test whether it is empty. Because the match is
            // by prefix, "jo" counts as existing when a user "john" exists.
            return (await SearchAsync(searchValue, cancellationToken)).Any();
        }

        /// <inheritdoc />
        public Task<UserEntity> GetByEmailAsync(string email, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context =>
            {
                // Only active users are considered, so an inactive account that shares the email
                // neither matches nor makes SingleOrDefaultAsync throw.
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                        context.Users
                            .Where(x => x.Email == email)
                            .Where(x => x.IsActive)
                    ))
                    .SingleOrDefaultAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<UserEntity> GetRootAsync(CancellationToken cancellationToken)
        {
            return UsingContextAsync(context =>
            {
                // Expects at most one root row. A second one makes the call throw.
                return Queries.Fetch(
                    Queries.WithAuthProvider(
                        context.Users.Where(x => x.IsRoot)
                        )).SingleOrDefaultAsync(cancellationToken);
            });
        }

        /// <summary>
        /// Deactivates every active, non-root user whose LastLoginDate is on or before endDate and
        /// returns their ids. For example, an endDate one month back catches a user who last logged
        /// in two months ago.
        /// </summary>
        public async Task<IReadOnlyCollection<Guid>> InactivateUsersByLoginDateAsync(DateTime endDate, CancellationToken cancellationToken)
        {
            // This method owns the context and the transaction. Leaving without a commit, through
            // the early return or an exception, disposes the transaction uncommitted.
            await using var context = CreateContext();
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);

            // The ids are read first so the caller learns exactly which users were switched off.
            // The shared transaction ties this read to the update below.
            var ids = await Queries.WithAuthProvider(context.Users)
                .Where(x => !x.IsRoot)
                .Where(x => x.IsActive)
                .Where(x => x.LastLoginDate <= endDate)
                .Select(x => x.Id)
                .ToListAsync(cancellationToken);

            // Nothing matched, so no write happens and the empty list is returned.
            if (!ids.Any())
            {
                return ids;
            }

            // The lambda form keeps the timestamp as an expression inside the UPDATE statement.
            await Queries.ByIds(context.Users, ids)
                .Set(x => x.ModifiedDate, () => CurrentTimestampUtc)
                .Set(x => x.IsActive, false)
                .UpdateAsync(cancellationToken);

            // Without this commit, disposing the transaction would throw the update away.
            await transaction.CommitAsync(cancellationToken);

            return ids;
        }

        /// <summary>
        /// Works like InactivateUsersByLoginDateAsync, but selects active, non-root users whose
        /// auth provider has the given SettingsId.
        /// </summary>
        public async Task<IReadOnlyCollection<Guid>> InactivateUsersByProviderIdAsync(Guid providerId, CancellationToken cancellationToken)
        {
            await using var context = CreateContext();
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);

            // Filters through AuthProvider.SettingsId, so WithAuthProvider has to wrap the query
            // before the Where calls.
            var ids = await Queries.WithAuthProvider(context.Users)
                .Where(x => !x.IsRoot)
                .Where(x => x.IsActive)
                .Where(x => x.AuthProvider.SettingsId == providerId)
                .Select(x => x.Id)
                .ToListAsync(cancellationToken);

            // An empty match returns at once, with nothing written.
            if (!ids.Any())
            {
                return ids;
            }

            // Updates only the ids gathered above, inside the same transaction.
            await Queries.ByIds(context.Users, ids)
                .Set(x => x.ModifiedDate, () => CurrentTimestampUtc)
                .Set(x => x.IsActive, false)
                .UpdateAsync(cancellationToken);

            // The commit makes the update stick. Returning before it leaves the rows unchanged.
            await transaction.CommitAsync(cancellationToken);

            return ids;
        }

        /// <summary>
        /// Setting isActive to true also stamps LastLoginDate with the current time. Without that,
        /// an account brought back to active could match InactivateUsersByLoginDateAsync again
        /// straight away. Deactivating leaves LastLoginDate as it is. Returns whether a row matched.
        /// </summary>
        public async Task<bool> ChangeUserActiveFlagAsync(Guid id, bool isActive, CancellationToken cancellationToken)
        {
            await using var context = CreateContext();
            // LastLoginDate is set by an expression over the row itself. When deactivating, the
            // column is written back with its own value, so all three columns stay in one
            // statement. The affected-row count becomes a bool, false when no user has the id.
            return await Queries.ById(context.Users, id)
                .Set(x => x.ModifiedDate, () => CurrentTimestampUtc)
                .Set(x => x.LastLoginDate, user => isActive ? CurrentTimestampUtc : user.LastLoginDate)
                .Set(x => x.IsActive, isActive)
                .UpdateAsync(cancellationToken) > 0;
        }

        /// <inheritdoc />
        public Task DeleteAsync(Guid id, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context =>
            {
                // Deletes by id. A missing id simply removes nothing.
                return Queries.ById(context.Users, id).DeleteAsync(cancellationToken);
            });
        }
    }
}
