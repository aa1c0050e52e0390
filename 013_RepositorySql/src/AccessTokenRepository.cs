/*
 * Reads, inserts and revokes access tokens through LinqToDB queries, each run inside the base
 * class's UsingContextAsync. Revocation only sets the IsRevoked flag and never deletes a row. The
 * id and key lookups can include revoked tokens when asked. The name lookup and GetAllAsync always
 * leave them out. GetExpiredAsync ignores the flag entirely.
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
    public class AccessTokenRepository : RepositoryImpl, IAccessTokenRepository
    {
        public AccessTokenRepository(ILogger<AccessTokenRepository> logger, DbContextFactory contextFactory) : base(logger, contextFactory)
        {
        }

        /// <summary>
        /// Revoked tokens are treated as absent unless includeRevoked is set; SingleOrDefault
        /// throws if two such tokens share the id.
        /// </summary>
        public Task<AccessToken> GetAsync(Guid id, bool includeRevoked = false, CancellationToken cancellationToken = default)
            => UsingContextAsync(context => context.AccessTokens.Where(x => (includeRevoked || !x.IsRevoked) && x.Id == id).Fetch().SingleOrDefaultAsync(cancellationToken));

        /// <summary>
        /// Revoked tokens can never be found by name. If two active tokens share a name,
        /// SingleOrDefault throws.
        /// </summary>
        public Task<AccessToken> GetAsync(string name, CancellationToken cancellationToken = default)
            => UsingContextAsync(context => context.AccessTokens.Where(x => !x.IsRevoked && x.Name == name).Fetch().SingleOrDefaultAsync(cancellationToken));

        /// <summary>
        /// Keeps the same revoked-token rule as the id lookup, but matches on Key instead.
        /// </summary>
        public Task<AccessToken> GetByKeyAsync(string key, bool includeRevoked = false, CancellationToken cancellationToken = default)
            => UsingContextAsync(context => context.AccessTokens.Where(x => (includeRevoked || !x.IsRevoked) && x.Key == key).Fetch().SingleOrDefaultAsync(cancellationToken));

        /// <summary>
        /// InsertWithIdentityAsync returns the generated identity as an object. The cast unboxes
        /// it, so it throws InvalidCastException unless the value really is a Guid.
        /// </summary>
        public Task<Guid> InsertAsync(AccessToken entity, CancellationToken cancellationToken = default)
            => UsingContextAsync(async context => (Guid)await context.InsertWithIdentityAsync(DbAccessTokenEntity.ToDbConverter(entity), token: cancellationToken));

        /// <summary>
        /// The !IsRevoked filter means an unknown or already revoked id updates zero rows and
        /// raises no error. The affected-row count from UpdateAsync is discarded.
        /// </summary>
        public Task RevokeAsync(Guid id, CancellationToken cancellationToken = default)
            => UsingContextAsync(context =>
                context.AccessTokens.Where(x => !x.IsRevoked && x.Id == id)
                    .Set(x => x.IsRevoked, true)
                    .UpdateAsync(cancellationToken));

        public Task<IReadOnlyCollection<AccessToken>> GetAllAsync(CancellationToken cancellationToken = default)
            => UsingContextAsync(context => context.AccessTokens
                .Where(x => !x.IsRevoked)
                .Fetch()
                .ToReadOnlyCollectionAsync(cancellationToken));

        /// <summary>
        /// The table keeps no revocation date, so the days are counted from ExpiresDateTime: the
        /// tokens, revoked or not, that expired more than countDaysAfterRevoke days ago (UTC).
        /// </summary>
        public Task<IReadOnlyCollection<AccessToken>> GetExpiredAsync(int countDaysAfterRevoke, CancellationToken cancellationToken = default)
        {
            // The cutoff is computed once, outside the query, so the database compares against a
            // fixed value. With 30, a token that expired 31 days ago is returned and one that
            // expired 29 days ago is not. A negative value moves the cutoff into the future.
            var expiredBefore = DateTime.UtcNow.AddDays(-countDaysAfterRevoke);
            return UsingContextAsync(context => context.AccessTokens
                .Where(x => x.ExpiresDateTime < expiredBefore)
                .Fetch()
                .ToReadOnlyCollectionAsync(cancellationToken));
        }
    }
}
