/*
 * Guid-keyed payload wrapper for scan-related files, tagged with its ProjectId.
 */
using System;
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities;

public class ScanRelatedFilesEntityBase<T> : InternalEntity<Guid, T>
{
    public Guid ProjectId { get; set; }
}
