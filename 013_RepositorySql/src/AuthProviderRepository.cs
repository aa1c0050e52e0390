/*
 * Stores and reads auth provider rows through LinqToDB, with each call wrapped in the base class's
 * UsingContextAsync. Rows are located either by their 64-bit Id or by SettingsId. Updates and
 * deletes that match nothing complete without error.
 */
using AI.Enterprise.Security.Entities;
using LinqToDB;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Repository.Sql.DbModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Repository.Sql
{
    public class AuthProviderRepository: RepositoryImpl, IAuthProviderRepository
    {
        /// <summary>
        /// The cast to ILogger makes overload resolution pick the other constructor instead of
        /// calling this one again.
        /// </summary>
        public AuthProviderRepository(ILogger<AuthProviderRepository> logger, DbContextFactory contextFactory) : this((ILogger)logger, contextFactory)
        {
        }

        public AuthProviderRepository(ILogger logger, DbContextFactory contextFactory) : base(logger, contextFactory)
        {
            
        }

        /// <summary>
        /// Returns the database-generated 64-bit identity of the new row.
        /// </summary>
        public Task<long> InsertAsync(AuthProviderEntity entity, CancellationToken cancellationToken)
            => UsingContextAsync(context =>
                context.InsertWithInt64IdentityAsync(DbAuthProviderEntity.ToDbConverter(entity), token: cancellationToken));

        /// <summary>
        /// Overwrites all four editable columns from the entity. It stamps ModifiedDate with the
        /// database's UTC clock, not the application's. An Id with no row simply updates nothing.
        /// </summary>
        public Task UpdateAsync(AuthProviderEntity entity, CancellationToken cancellationToken)
            => UsingContextAsync(context =>
                context.AuthProviders.Where(x => x.Id == entity.Id)
                    .Set(x => x.Name, entity.Name)
                    .Set(x => x.Scheme, entity.Scheme)
                    .Set(x => x.SettingsId, entity.SettingsId)
                    .Set(x => x.Enabled, entity.Enabled)
                    .Set(x => x.ModifiedDate, () => LinqToDB.Sql.CurrentTimestampUtc)
                    .UpdateAsync(cancellationToken));

        public Task<IReadOnlyCollection<AuthProviderEntity>> GetAllAsync(CancellationToken cancellationToken)
            => UsingContextAsync(context =>
                context.AuthProviders
                    .Fetch()
                    .ToReadOnlyCollectionAsync(cancellationToken));

        /// <summary>
        /// SingleOrDefault returns null when no provider has this settings id and throws when more
        /// than one does.
        /// </summary>
        public Task<AuthProviderEntity> GetBySettingsIdAsync(Guid settingsId, CancellationToken cancellationToken)
            => UsingContextAsync(context =>
                context.AuthProviders.Where(x => x.SettingsId == settingsId)
                    .Fetch()
                    .SingleOrDefaultAsync(cancellationToken));

        /// <summary>
        /// Removes every provider row with this settings id, not just one.
        /// </summary>
        public Task DeleteBySettingsIdAsync(Guid settingsId, CancellationToken cancellationToken)
            => UsingContextAsync(context =>
                context.AuthProviders.Where(x => x.SettingsId == settingsId)
                    .DeleteAsync(cancellationToken));
    }
}
