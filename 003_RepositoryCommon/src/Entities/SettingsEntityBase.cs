/*
 * Guid-keyed settings payload wrapper that adds no fields to Id and Data.
 */
using System;
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities
{
    public class SettingsEntityBase<T> : InternalEntity<Guid, T>
    {
    }
}
