#region <<  Using  >>

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.ChangeHistory;

#endregion

namespace Repository.Common
{
    /// <summary>
    /// Project change history repository
    /// </summary>
    public interface IProjectChangeHistoryRepository
    {
        /// <summary>
        /// Gets all changes by Project Id and Entity.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="entityId">The entity identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task with a collection of project changes.</returns>
        Task<IReadOnlyCollection<ProjectChangeHistoryRow>> GetAllAsync(
            Guid projectId,
            string entityId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Gets all changes by object type.
        /// </summary>
        /// <param name="objectType">Change object type.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="entityId">The entity identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task with a collection of project changes.</returns>
        Task<IReadOnlyCollection<ProjectChangeHistoryRow>> GetAllAsync(
            ChangeObjectType objectType,
            Guid projectId,
            string entityId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Gets project change history row by id
        /// </summary>
        /// <param name="id">The change identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Task with a collection of project changes.</returns>
        Task<ProjectChangeHistoryRow> GetAsync(
            long id,
            CancellationToken cancellationToken);

        /// <summary>
        /// BulkCopy a project changes
        /// </summary>
        /// <param name="entity">Project change row.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task with a collection of inserted ids.</returns>
        Task<IReadOnlyCollection<long>> BulkCopyAsync(
            IReadOnlyCollection<ProjectChangeHistoryRow> entity,
            CancellationToken cancellationToken);
    }
}
