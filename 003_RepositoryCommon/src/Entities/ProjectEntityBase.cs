/*
 * Guid-keyed project payload wrapper, adding nothing beyond Id and Data.
 */
using System;
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities;

public class ProjectEntityBase<T> : InternalEntity<Guid, T>
{
}
