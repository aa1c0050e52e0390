/*
 * Settings entity wrapper that adds nothing, so all its behaviour comes from ListWrapper.
 */
using Repository.Common.Entities;
using Version = Messages.DataContracts.Version;

namespace Repository.Migration.Wrappers
{
    public sealed class SettingsWrapper<TDataType> : ListWrapper<SettingsEntityBase<TDataType>, TDataType>
    {
        public SettingsWrapper(SettingsEntityBase<TDataType> entity) : base(entity)
        {
        }
    }
}
