/*
 * Guid-keyed payload wrapper tagged with the ScanResultId it belongs to.
 */
using System;
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities;

public class VfsEntityBase<T> : InternalEntity<Guid, T>
{
    public Guid ScanResultId { get; set; }
}
