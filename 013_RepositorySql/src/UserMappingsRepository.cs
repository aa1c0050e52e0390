/*
 * Inserts, updates and lists user mappings for an auth provider. Entities are converted with
 * DbUserMappingsEntity.ToDbConverter, and each query runs through the inherited UsingContextAsync.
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
    public class UserMappingsRepository : RepositoryImpl, IUserMappingsRepository
    {
        /// <summary>
        /// The cast to the non-generic ILogger makes this call bind to the other constructor.
        /// Without it, overload resolution would pick this same generic constructor, and the chain
        /// would not compile.
        /// </summary>
        public UserMappingsRepository(ILogger<UserMappingsRepository> logger, DbContextFactory contextFactory) : this((ILogger)logger, contextFactory) { }
        /// <summary>
        /// Accepts any ILogger, so callers without a typed logger can still build the repository.
        /// </summary>
        public UserMappingsRepository(ILogger logger, DbContextFactory contextFactory) : base(logger, contextFactory) { }

        public Task<long> InsertAsync(UserMappingsEntity entity, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.InsertWithInt64IdentityAsync(DbUserMappingsEntity.ToDbConverter(entity), token: cancellationToken));

        public Task UpdateAsync(UserMappingsEntity entity, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.UpdateAsync(DbUserMappingsEntity.ToDbConverter(entity), token: cancellationToken));

        /// <summary>
        /// Lists every mapping whose AuthProviderId equals providerId.
        /// </summary>
        public Task<IReadOnlyCollection<UserMappingsEntity>> GetByProviderIdAsync(long providerId, CancellationToken cancellationToken) =>
            UsingContextAsync(context => context.UserMappings.Where(x => x.AuthProviderId == providerId).Fetch().ToReadOnlyCollectionAsync(cancellationToken));
    }
}
