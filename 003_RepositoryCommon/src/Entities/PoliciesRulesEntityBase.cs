/*
 * Guid-keyed rules payload wrapper that also records its ProjectId.
 */
using System;
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities;

public class PoliciesRulesEntityBase<T> : InternalEntity<Guid, T>
{
    public Guid ProjectId { get; set; }
}
