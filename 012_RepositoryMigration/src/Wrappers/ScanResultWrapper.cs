/*
 * Wraps a scan result entity and exposes its project id as an editable property. The value is read
 * from the entity on construction and written onto the base GetEntity result on retrieval.
 */
using System;
using Repository.Common.Entities;
using Version = Messages.DataContracts.Version;

namespace Repository.Migration.Wrappers
{
    public sealed class ScanResultWrapper<TDataType> : DictionaryWrapper<ScanResultEntityBase<TDataType>, TDataType>
    {
        public Guid ProjectId { get; set; }

        public ScanResultWrapper(ScanResultEntityBase<TDataType> entity) : base(entity)
        {
            ProjectId = entity.ProjectId;
        }

        public override ScanResultEntityBase<TDataType> GetEntity()
        {
            ScanResultEntityBase<TDataType> entity = base.GetEntity();

            entity.ProjectId = ProjectId;

            return entity;
        }
    }
}
