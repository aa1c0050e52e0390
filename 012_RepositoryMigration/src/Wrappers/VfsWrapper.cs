/*
 * Wraps a VFS entity and carries its scan result id as an editable property. A null entity is
 * allowed: ScanResultId then stays Guid.Empty, and GetEntity skips the write-back.
 */
using System;
using Repository.Common.Entities;
using Version = Messages.DataContracts.Version;

namespace Repository.Migration.Wrappers
{
    public sealed class VfsWrapper<TDataType> : ListWrapper<VfsEntityBase<TDataType>, TDataType>
    {
        public Guid ScanResultId { get; set; }

        public VfsWrapper(VfsEntityBase<TDataType> entity) : base(entity)
        {
            if (entity != null) { ScanResultId = entity.ScanResultId; }
        }

        public override VfsEntityBase<TDataType> GetEntity()
        {
            VfsEntityBase<TDataType> entity = base.GetEntity();

            if (entity != null) { entity.ScanResultId = ScanResultId; }

            return entity;
        }
    }
}
