/*
 * Wraps a global settings entity with no extra fields, so all decoding and rebuilding come from
 * ListWrapper.
 */
using Repository.Common.Entities;
using Repository.Migration.Wrappers;

namespace Repository.Migration.Wrappers
{
	public sealed class GlobalSettingsWrapper<TDataType> : ListWrapper<GlobalSettingsEntityBase<TDataType>, TDataType>
	{
		public GlobalSettingsWrapper(GlobalSettingsEntityBase<TDataType> entity) : base(entity)
		{

		}
	}
}
