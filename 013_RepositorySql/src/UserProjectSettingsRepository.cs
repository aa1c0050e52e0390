/*
 * Serves per-user and per-access-token project settings by delegating to OtherRepositoryImpl,
 * whose lookups take collections of project ids. The single-project lookups wrap the one id in a
 * one-element collection, call the collection form, and reduce the result to one entity. The
 * multi-project lookups and the upsert pass straight through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.Contracts;
using Microsoft.Extensions.Logging;
using Repository.Common;

namespace Repository.Sql
{
    public class UserProjectSettingsRepository : IUserProjectSettingsRepository
    {
        private readonly OtherRepositoryImpl _otherImpl;

        public UserProjectSettingsRepository(ILogger<UserProjectSettingsRepository> logger, DbContextFactory contextFactory)
        {
            // The implementation is built here from the typed logger and context factory and is
            // the class's only state.
            _otherImpl = new OtherRepositoryImpl(logger, contextFactory);
        }

        public async Task<UserProjectSettingsEntity> GetUserProjectSettingsAsync(Guid id, Guid projectId, CancellationToken cancellationToken)
        {
            var result = await _otherImpl.GetUserProjectSettingsAsync(id, SingleElementCollection.Create(projectId), cancellationToken);
            // SingleOrDefault returns null when nothing comes back and throws
            // InvalidOperationException if more than one entity does. For project P the query
            // receives {P}, so an empty result yields null.
            return result.SingleOrDefault();
        }

        public async Task<UserProjectSettingsEntity> GetAccessTokenProjectSettingsAsync(
            Guid id,
            Guid projectId,
            CancellationToken cancellationToken
        )
        {
            var result = await _otherImpl.GetAccessTokenProjectSettingsAsync(
                id, SingleElementCollection.Create(projectId), cancellationToken);
            // The reduction works as in the user lookup: zero results give null, and more than one
            // throws.
            return result.SingleOrDefault();
        }

        public Task<IReadOnlyCollection<UserProjectSettingsEntity>> GetUserProjectsSettingsAsync(
            Guid id,
            IReadOnlyCollection<Guid> projectIds,
            CancellationToken cancellationToken
        ) => _otherImpl.GetUserProjectSettingsAsync(id, projectIds, cancellationToken);

        public Task<IReadOnlyCollection<UserProjectSettingsEntity>> GetAccessTokenProjectsSettingsAsync(
            Guid id,
            IReadOnlyCollection<Guid> projectIds,
            CancellationToken cancellationToken
        ) => _otherImpl.GetAccessTokenProjectSettingsAsync(id, projectIds, cancellationToken);

        /// <summary>
        /// The interface's UpsertAsync maps to UpsertProjectSettingsAsync on the implementation,
        /// and the entity is passed on unchanged.
        /// </summary>
        public Task UpsertAsync(UserProjectSettingsEntity entity, CancellationToken cancellationToken) =>
            _otherImpl.UpsertProjectSettingsAsync(entity, cancellationToken);
    }
}
