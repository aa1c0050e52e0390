/*
 * Adds a scan error's ScanResultId and ErrorType to the list wrapper as editable copies, and
 * GetEntity writes them back onto the rebuilt entity. The constructor reads both from entity
 * directly, so a null entity throws.
 */
using Repository.Common.Entities;
using Repository.Migration.Wrappers;
using System;

namespace Repository.Migration.Wrappers
{
	public sealed class ErrorWrapper<TDataType> : ListWrapper<ScanErrorEntityBase<TDataType>, TDataType>
	{
		public Guid ScanResultId { get; set; }
		public string ErrorType { get; set; }

		public ErrorWrapper(ScanErrorEntityBase<TDataType> entity) : base(entity)
		{
			ScanResultId = entity.ScanResultId;
			ErrorType = entity.ErrorType;
		}

		public override ScanErrorEntityBase<TDataType> GetEntity()
		{
			var entity = base.GetEntity();
			entity.ScanResultId = ScanResultId;
			entity.ErrorType = ErrorType;
			return entity;
		}
	}
}
