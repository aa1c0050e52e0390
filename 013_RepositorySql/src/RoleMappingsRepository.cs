/*
 * Persists role mappings that belong to an auth provider and runs each query inside the inherited
 * UsingContextAsync. Every read and delete is keyed only by AuthProviderId.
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
    public class RoleMappingsRepository : RepositoryImpl, IRoleMappingsRepository
    {
        public RoleMappingsRepository(ILogger<RoleMappingsRepository> logger, DbContextFactory contextFactory) : base(logger, contextFactory) { }
        /// <summary>
        /// Returns the identity the database generated for the inserted mapping row.
        /// </summary>
        public Task<long> InsertAsync(RoleMappingsEntity entity, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.InsertWithInt64IdentityAsync(DbRoleMappingsEntity.ToDbConverter(entity), token: cancellationToken));

        /// <summary>
        /// Lists every mapping whose AuthProviderId equals providerId.
        /// </summary>
        public Task<IReadOnlyCollection<RoleMappingsEntity>> GetByProviderIdAsync(long providerId, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.RoleMappings.Where(x => x.AuthProviderId == providerId).Fetch().ToReadOnlyCollectionAsync(cancellationToken));

        /// <summary>
        /// Removes all of the provider's mappings in one statement; a provider with no mappings
        /// deletes nothing.
        /// </summary>
        public Task DeleteByProviderIdAsync(long providerId, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.RoleMappings.Where(x => x.AuthProviderId == providerId).DeleteAsync(cancellationToken));
    }
}
