/*
 * Project entity wrapper that adds nothing, so all its behaviour comes from ListWrapper.
 */
using Repository.Common.Entities;
using Version = Messages.DataContracts.Version;

namespace Repository.Migration.Wrappers
{
    public sealed class ProjectWrapper<TDataType> : ListWrapper<ProjectEntityBase<TDataType>, TDataType>
    {
        public ProjectWrapper(ProjectEntityBase<TDataType> entity) : base(entity)
        {
        }
    }
}
