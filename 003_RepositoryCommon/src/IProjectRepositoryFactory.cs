/*
 * Returns synchronous IProjectRepository instances from either a Project or its Guid. Each
 * instance is IDisposable.
 */
#region << Using >>

using Messages.DataContracts;
using System;

#endregion

namespace Repository.Common
{
    public interface IProjectRepositoryFactory
    {
        #region << Methods >>

        IProjectRepository GetProjectRepository(Project project);
        IProjectRepository GetProjectRepository(Guid projectId);
        #endregion
    }
}
