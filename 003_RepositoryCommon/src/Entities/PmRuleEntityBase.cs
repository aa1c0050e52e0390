/*
 * Rule payload wrapper keyed by a string Id rather than a Guid.
 */
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities;

public class PmRuleEntityBase<T> : InternalEntity<string, T>
{
}
